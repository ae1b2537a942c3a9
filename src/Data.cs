/*
 * Serializable shapes of the content server's JSON for JsonUtility: the category and model answers
 * wrap a success flag and a data.collections array, plus a clip property bag and the callbacks the
 * loaders report through.
 */
using FairyGUI;
using System;
using UnityEngine;

[Serializable]
public class Model
{
    public string id;
    public string name;
    public string description;
    public string cover;
    public string path;
    public int model_type;
    public int delaytime;
}

[Serializable]
public class Category
{
    public string id;
    public string name;
    public int num;
}

[Serializable]
public class Modelinfo
{
    public Model[] collections;
}

[Serializable]
public class Categoryinfo
{
    public Category[] collections;
}

[Serializable]
public class ModelData
{
    public bool success;
    public Modelinfo data;
}

[Serializable]
public class CategoryData
{
    public bool success;
    public Categoryinfo data;
}

[Serializable]
public class Guide
{
    public string version;
}

public class VedioProperty
{
    public float time;
    public float angle;
    public GComponent com;
    public string VedioPath;
}

/// <summary>
/// Model_Length is the clip length in seconds: an Animation's length, -1 without one, or frames
/// divided by 30 for human clips.
/// </summary>
public delegate void CallBackReset(GameObject obj, float Model_Length);
/// <summary>
/// value is the percent still to download, counting from 100 to 0.
/// </summary>
public delegate void CallBackProgress(GProgressBar bar, float value);
public delegate void CallBackVedioPath(string path, string status);
