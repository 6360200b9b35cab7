/// <summary>
/// One element repeated in a grid of columns by rows, centred on the node.
/// </summary>
public class TiledSprite : FContainer
{
	public TiledSprite(string elementName, int columns, int rows)
	{
		for (int column = 0; column < columns; column++)
		{
			for (int row = 0; row < rows; row++)
			{
				FSprite tile = new FSprite(elementName);
				tile.x = (column - (columns - 1) * 0.5f) * tile.width;
				tile.y = ((rows - 1) * 0.5f - row) * tile.height;
				AddChild(tile);
			}
		}
	}
}
