/*
 * Computes the spawn area from the main orthographic camera at Start and stores it in
 * Spawner.SpawnRect. Bar heights given in pixels of a DefaultHeight reference screen become
 * fractions of the view height that are cut from the top and bottom, and SideReduction trims both
 * sides. DrawHelpRect builds a flat quad mesh covering a given rect.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnerSpaceResolver : MonoBehaviour
{
    public Spawner Spawner;

    public int TopBarSpace = 100;
    public int BottomBarSpace = 200;
    public float SideReduction = 0.05f;

    public int DefaultHeight = 768;

    public void Start()
    {
        // 100 of 768 reference pixels is about 0.13 of the height for the top bar, and 200 is
        // about 0.26 for the bottom one.
        var TopPercent = (1f / DefaultHeight * TopBarSpace);
        var BottomPercent = (1f / DefaultHeight * BottomBarSpace);

        // Orthographic size is half the view height; at size 5 and aspect 1.5 the view is 10 by 15
        // world units, so the top bar takes about 1.3 and the area starts at y of about 3.7.
        var height = Camera.main.orthographicSize * 2;
        var width = Camera.main.orthographicSize * Camera.main.aspect * 2;

        var TopSpace = height * TopPercent;
        var BottomSpace = height * BottomPercent;

        var VerticalSpace = height - (TopSpace + BottomSpace);

        var YTopSpace = Camera.main.orthographicSize - TopSpace;

        // SideReduction 0.05 removes 5 percent of the width on each side, so 15 becomes 13.5 and x
        // runs from -6.75 to 6.75, centred on 0.
        var HorizontalSpace = width - width * SideReduction * 2;

        var XMin = (HorizontalSpace / 2) * -1;
        var XMax = XMin * -1;

        // The third argument is the top edge and the fourth lies VerticalSpace below it.
        Spawner.SpawnRect = new SpaceRect(XMin, XMax, YTopSpace, YTopSpace - VerticalSpace);
    }

    private void DrawHelpRect(SpaceRect rect)
    {
        gameObject.AddComponent<MeshFilter>();
        gameObject.AddComponent<MeshRenderer>();

        //setup my vertices
        var vertices = new List<Vector3>();
        var tris = new List<int>();
        var mesh = GetComponent<MeshFilter>().mesh;

        // Corners go (Xmin,Ymax), (Xmax,Ymax), (Xmax,Ymin), (Xmin,Ymin); triangles 0-1-3 and 1-2-3
        // split the quad along the diagonal between corners 1 and 3.
        vertices.Add(new Vector3(rect.Xmin, rect.Ymax, 0));
        vertices.Add(new Vector3(rect.Xmax, rect.Ymax, 0));
        vertices.Add(new Vector3(rect.Xmax, rect.Ymin, 0));
        vertices.Add(new Vector3(rect.Xmin, rect.Ymin, 0));

        tris.Add(0);
        tris.Add(1);
        tris.Add(3);
        tris.Add(1);
        tris.Add(2);
        tris.Add(3);

        //clean it up
        mesh.Clear();

        //setup verts for this mesh
        mesh.vertices = vertices.ToArray();
        mesh.triangles = tris.ToArray();

        mesh.Optimize();
        mesh.RecalculateNormals();
    }
}
