// Stand-in for the NGUI interface package: widgets that hold their colour, depth, size, text,
// sprite name and texture; a grid that lays its children out; AddChild that instantiates under a
// parent. Nothing is drawn.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int height;

    public float alpha
    {
        get => color.a;
        set => color.a = value;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

/// <summary>Marks the interface camera.</summary>
public class UICamera : MonoBehaviour { }

/// <summary>Lays its active children out in a column, cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
    public float cellHeight = 100;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        var rows = transform.children.Where(t => t.gameObject.activeSelf).ToList();
        for (int i = 0; i < rows.Count; i++) rows[i].localPosition = new Vector3(0, -i * cellHeight, 0);
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var child = Object.Instantiate(prefab, parent.transform);
        child.layer = parent.layer;
        return child;
    }
}
