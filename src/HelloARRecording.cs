/*
 * Records the AR view into mp4 files in the persistent data folder through a RecorderBehaviour
 * added in Awake. StopRecord stores the callback. OnStatus hands it the segment path and outcome
 * on the first status other than OnStarted, then clears it so it fires once.
 */
using EasyAR;
using System;
using UnityEngine;

public class HelloARRecording : MonoBehaviour
{
    RecorderBehaviour recorder;
    CallBackVedioPath callBack;
    string path;
    static int count;

    void Awake()
    {
        recorder = gameObject.AddComponent<RecorderBehaviour>();
        recorder.StatusUpdate += OnStatus;
    }

    public void StartRecord()
    {
        // The name is a timestamp to the second plus a running count, so two recordings started
        // within the same second still get different files.
        path = Application.persistentDataPath + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + (++count) + ".mp4";
        recorder.outputFilePath = path;
        recorder.StartRecording();
    }

    /// <summary>
    /// Stops the recorder; callback gets the segment's path and the recorder's outcome: "FileSucceeded",
    /// "FileFailed" or "FailedToStart".
    /// </summary>
    public void StopRecord(CallBackVedioPath callback)
    {
        callBack = callback;
        recorder.StopRecording();
    }

    void OnStatus(RecordStatus status, string msg)
    {
        Debug.Log("record " + status + ": " + msg);
        if (status != RecordStatus.OnStarted && callBack != null)
        {
            CallBackVedioPath call = callBack;
            callBack = null;
            call(path, status.ToString());
        }
    }
}
