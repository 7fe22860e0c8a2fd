/*
 * Plain data class for one workshop entry; it holds values and runs nothing.
 */
using UnityEngine;

public class WorkshopItem
{
    public string title;
    public string file_name;
    public string folder;
    public bool subscribled;
    public string img_url;
    public string info_url;
}
