using System.Reflection;
using Xunit;

public class BuildingTests
{
	// Many seeded buildings, each read row by row through its windows: no row burns in all five
	// windows, the path column of the row stays free, and no fire sits above a survivor's window.
	[Fact]
	public void FireRowsKeepTheirRules()
	{
		new HostRun().Run("wait 3");
		FieldInfo pathColumn = typeof(Building).GetField("_currentPathColumn", BindingFlags.Instance | BindingFlags.NonPublic);
		int fourFireRows = 0, survivors = 0, rows = 0;

		for (int seed = 1; seed <= 20; seed++)
		{
			UnityEngine.Random.InitState(seed);
			Building building = new Building();
			building.Reset(0);
			building.AddLayer(LayerTypes.Road, 0);
			building.AddLayer(LayerTypes.Pavement, 0);
			building.AddLayer(LayerTypes.Entrance, 0);
			Layer previous = null;
			for (int n = 0; n < 150; n++)
			{
				int path = (int)pathColumn.GetValue(building);
				Layer layer = building.AddLayer(LayerTypes.Brick, 0);
				int fires = 0;
				for (int i = 0; i < 5; i++)
				{
					Window window = layer.windows[i];
					if (!window.onFire) continue;
					fires++;
					Assert.False(i == path, "seed " + seed + " layer " + layer.layerNr + ": fire in the path column " + path);
					Assert.False(previous != null && previous.windows[i].helpNeeded, "seed " + seed + " layer " + layer.layerNr + ": fire above a survivor in column " + i);
				}
				Assert.True(fires < 5, "seed " + seed + " layer " + layer.layerNr + ": five fires");
				if (fires == 4) fourFireRows++;
				for (int i = 0; i < 5; i++)
					if (layer.windows[i].helpNeeded) survivors++;
				previous = layer;
				rows++;
			}
		}
		// The rules were put to the test: full rows and survivors came up.
		Assert.True(fourFireRows > 0 && survivors > rows / 20, fourFireRows + " rows of four, " + survivors + " survivors");
	}
}
