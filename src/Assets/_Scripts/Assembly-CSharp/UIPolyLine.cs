/*
 * A MaskableGraphic carrying a fill color and a list of shapes, each a point list with separate x
 * and y scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
