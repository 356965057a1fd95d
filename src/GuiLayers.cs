using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// GUI layer numbers: 0 home, 1 settings, 2 help, 3 high score, 5 round, 6 score screen,
/// 7 pre-round, 8 achievements, 9 result.
/// </summary>
public static class GuiLayersEnum
{
    public const int Main = 0;
}

/// <summary>
/// The objects shown on one layer. An object may be listed on several layers.
/// </summary>
[Serializable]
public class GuiLayer
{
    public int Layer;
    public List<GameObject> Objects = new List<GameObject>();
}

/// <summary>
/// Shows the objects of one layer at a time and hides those of every other layer.
/// </summary>
public class GuiLayers : Singleton<GuiLayers>
{
    public List<GuiLayer> Layers = new List<GuiLayer>();

    public int ActiveLayer
    {
        get { return _activeLayer; }
    }

    private int _activeLayer = GuiLayersEnum.Main;

    public void Start()
    {
        ChangeLayer(_activeLayer, true);
    }

    /// <summary>
    /// Does nothing for the active layer unless forced. An object on both the old and the new
    /// layer stays active throughout.
    /// </summary>
    public void ChangeLayer(int layer, bool force = false)
    {
        if (layer == _activeLayer && !force)
        {
            return;
        }

        _activeLayer = layer;
        var shown = Layers.Where(x => x.Layer == layer).SelectMany(x => x.Objects).ToList();
        Layers.SelectMany(x => x.Objects).ToList().ForEach(x => x.SetActive(shown.Contains(x)));
    }

    /// <summary>
    /// Hides every layer but keeps ActiveLayer, so ChangeLayer with force restores it.
    /// </summary>
    public void HideAllLayers()
    {
        Layers.SelectMany(x => x.Objects).ToList().ForEach(x => x.SetActive(false));
    }
}
