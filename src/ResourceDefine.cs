/*
 * Folder prefixes for Resources paths, one per asset category, each ending in a slash so asset
 * names can be appended.
 */
using UnityEngine;

public class ResourceDefine
{
    public const string UIPath = "UIPrefab/";
    public const string Image = "Image/";
    public const string TablePath = "Tables/";
    public const string Spinners = "Spinners/";
    public const string CustomSpinner = "CustomSpinner/";
    public const string Sounds = "Sounds/";
    public const string Ad = "AD/";
}
