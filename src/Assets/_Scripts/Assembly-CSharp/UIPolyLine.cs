using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// Graphic drawn as polygons: each shape is an outline of points (in the rect's unit space) drawn in
/// `color`, filled with `fill`, and scaled per axis from the rect's pivot.
public class UIPolyLine : MaskableGraphic
{
    [Serializable]
    public class Shape
    {
        public List<Vector2> points = new List<Vector2>();
        public float scaleX = 1f;
        public float scaleY = 1f;
    }

    public Color fill = Color.clear;

    public List<Shape> shape = new List<Shape>();
}
