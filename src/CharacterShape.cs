/*
 * Plain data holders for shapes: an id with a list of shapes, where each shape is a list of 2D
 * points; both lists start empty.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class CharacterShape
{

    public string id;
    public List<CharacterShapeList> shapes;

    public CharacterShape()
    {
        shapes = new List<CharacterShapeList>();
    }

}

public class CharacterShapeList
{
    public List<Vector2> points;

    public CharacterShapeList()
    {
        points = new List<Vector2>();
    }

}
