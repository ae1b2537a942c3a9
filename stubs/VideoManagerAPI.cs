// Stand-in for the clip player component on Plex_Obj: it steps through an unzipped clip's numbered frame files
// (one "x y z" vertex a line) and writes the current frame into the object's MeshFilter mesh.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class VideoManagerAPI : MonoBehaviour
{
    string[] frames = new string[0];
    int frame;
    int fps;
    float clock;
    public bool playing { get; private set; }

    public int Decompression(string folder)
    {
        frames = Directory.GetFiles(folder, "*.txt").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f))).ToArray();
        frame = 0;
        return frames.Length;
    }

    public void Play(int loop, int fps)
    {
        this.fps = fps;
        playing = frames.Length > 0;
        if (playing)
        {
            ShowFrame();
        }
    }

    public void Pause()
    {
        playing = false;
    }

    public void Release_Decompression()
    {
        frames = new string[0];
        frame = 0;
        playing = false;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        clock += Time.deltaTime;
        if (clock >= 1f / fps)
        {
            clock -= 1f / fps;
            frame = (frame + 1) % frames.Length;
            ShowFrame();
        }
    }

    void ShowFrame()
    {
        GetComponent<MeshFilter>().mesh.vertices = File.ReadAllLines(frames[frame]).Where(l => l.Trim() != "").Select(l =>
        {
            float[] v = l.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }).ToArray();
    }
}
