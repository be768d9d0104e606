/*
 * Marker attribute types with no members; DrawerAttribute is an abstract subtype.
 */
using System;
using UnityEngine;

public class MyEditorAttribute : Attribute
{

}

public abstract class DrawerAttribute : MyEditorAttribute
{

}
