// Stands in for Futile's entry point (Futile, FutileParams, resolution levels, FScreen). Init picks
// the resolution level from the screen's pixels; Update runs touches, then node update handlers.
// DescribeScreen is the text view of what would be drawn.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The game asks only for these.
public enum FResolutionLevelPickMode
{
	Downwards
}

public enum FResolutionLevelPickDimension
{
	Longest
}

public class FResolutionLevel
{
	public float maxLength, displayScale, resourceScale;
	public string resourceSuffix;
}

public class FutileParams
{
	public List<FResolutionLevel> resLevels = new List<FResolutionLevel>();
	public bool shouldLerpToNearestResolutionLevel = true;
	public FResolutionLevelPickMode resolutionLevelPickMode;
	public FResolutionLevelPickDimension resolutionLevelPickDimension;
	public int targetFrameRate = 60;

	/// <summary>The orientation flags are accepted and unused: the stand-in screen does not rotate.</summary>
	public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
	{
	}

	public FResolutionLevel AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
	{
		FResolutionLevel level = new FResolutionLevel();
		level.maxLength = maxLength;
		level.displayScale = displayScale;
		level.resourceScale = resourceScale;
		level.resourceSuffix = resourceSuffix;
		resLevels.Add(level);
		resLevels.Sort((a, b) => a.maxLength.CompareTo(b.maxLength));
		return level;
	}
}

/// <summary>Screen size in points (pixels / Futile.displayScale).</summary>
public class FScreen
{
	public float width, height, halfWidth, halfHeight;

	public FScreen(int pixelWidth, int pixelHeight, float displayScale)
	{
		width = pixelWidth / displayScale;
		height = pixelHeight / displayScale;
		halfWidth = width * 0.5f;
		halfHeight = height * 0.5f;
	}
}

public class Futile : MonoBehaviour
{
	public static Futile instance;
	public static FScreen screen = new FScreen(Screen.width, Screen.height, 1);
	public static FAtlasManager atlasManager = new FAtlasManager();
	public static FTouchManager touchManager = new FTouchManager();
	public static FStage stage;
	public static FAtlasElement whiteElement;
	public static float displayScale = 1;
	public static float resourceScale = 1;
	public static string resourceSuffix = "";

	private static List<FStage> _stages = new List<FStage>();
	private static List<FNode> _updateNodes = new List<FNode>();
	private static HashSet<FNode> _updateSet = new HashSet<FNode>();

	public bool shouldTrackNodesInRXProfiler;
	public Camera camera { get; private set; }
	private bool _collectNextUpdate;

	void Awake()
	{
		instance = this;
		atlasManager = new FAtlasManager();
		touchManager = new FTouchManager();
		_stages = new List<FStage>();
		_updateNodes = new List<FNode>();
		_updateSet = new HashSet<FNode>();
	}

	public void Init(FutileParams futileParams)
	{
		// Downwards by the longest side: the highest level not above the screen, else the lowest.
		int w = Screen.width, h = Screen.height;
		float length = Math.Max(w, h);
		FResolutionLevel level = futileParams.resLevels[0];
		foreach (FResolutionLevel l in futileParams.resLevels) if (l.maxLength <= length) level = l;

		displayScale = level.displayScale;
		if (futileParams.shouldLerpToNearestResolutionLevel) displayScale *= length / level.maxLength;
		resourceScale = level.resourceScale;
		resourceSuffix = level.resourceSuffix;
		screen = new FScreen(w, h, displayScale);
		Application.targetFrameRate = futileParams.targetFrameRate;

		whiteElement = atlasManager.AddElement("Futile_White", 16, 16);
		camera = new GameObject("Futile Camera").AddComponent<Camera>();
		stage = new FStage("Futile.stage");
		AddStage(stage);
	}

	/// <summary>Stages are drawn (and offered touches) in the order added, the last in front.</summary>
	public static void AddStage(FStage stageToAdd)
	{
		_stages.Remove(stageToAdd);
		_stages.Add(stageToAdd);
	}

	public void ForceGarbageCollectionNextUpdate() { _collectNextUpdate = true; }

	internal static void RegisterUpdate(FNode node)
	{
		if (_updateSet.Add(node)) _updateNodes.Add(node);
	}

	internal static void UnregisterUpdate(FNode node)
	{
		if (_updateSet.Remove(node)) _updateNodes.Remove(node);
	}

	void Update()
	{
		if (_collectNextUpdate)
		{
			_collectNextUpdate = false;
			GC.Collect();
		}
		touchManager.Update();
		foreach (FNode node in _updateNodes.ToArray())
			if (_updateSet.Contains(node)) node.RunUpdate();
	}

	/// <summary>Every node on a stage in drawing order, back to front.</summary>
	internal static IEnumerable<FNode> NodesInDrawOrder()
	{
		foreach (FStage s in _stages.ToArray())
			foreach (FNode n in Walk(s)) yield return n;
	}

	private static IEnumerable<FNode> Walk(FNode node)
	{
		yield return node;
		FContainer c = node as FContainer;
		if (c == null) yield break;
		foreach (FNode child in new List<FNode>(c.children))
			foreach (FNode n in Walk(child)) yield return n;
	}

	/// <summary>
	/// What would be drawn, back to front: one line per visible node with alpha above 0 on a stage
	/// (label text or element name, global position rounded; buttons with their global hit area).
	/// </summary>
	public string DescribeScreen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (FStage s in _stages) DescribeNode(sb, s, 1);
		return sb.ToString();
	}

	private static void DescribeNode(StringBuilder sb, FNode node, float parentAlpha)
	{
		float a = parentAlpha * node.alpha;
		if (!node.isVisible || a <= 0) return;
		string line = node.Describe();
		if (line != null) sb.Append(line).Append('\n');
		FContainer c = node as FContainer;
		if (c == null) return;
		FButton button = node as FButton;
		foreach (FNode child in c.children)
			if (button == null || child != button.sprite) DescribeNode(sb, child, a);
	}
}
