// Stand-in for EasyAR (namespace EasyAR), called members only: a plain camera device that keeps its type, open
// state, flip and torch, and a screen recorder that writes its output file when stopped and reports the outcome.
using System;
using System.IO;
using UnityEngine;

namespace EasyAR
{
    public class ARBuilder
    {
        public static ARBuilder Instance = new ARBuilder();

        public CameraDeviceBaseBehaviour[] CameraDeviceBehaviours
        {
            get { return UnityEngine.Object.FindObjectsOfType<CameraDeviceBaseBehaviour>(); }
        }
    }

    public class CameraDeviceBaseBehaviour : MonoBehaviour
    {
        public enum DeviceType
        {
            Default,
            Back,
            Front,
        }

        public DeviceType CameraDeviceType = DeviceType.Back;
        public bool HorizontalFlip;
        public bool Opened { get; private set; }
        public bool TorchOn { get; private set; }

        protected void Start()
        {
            OpenAndStart();
        }

        /// <summary>
        /// No camera is opened here: this stub only sets Opened and returns true, where EasyAR
        /// starts a real device that can fail.
        /// </summary>
        public bool OpenAndStart()
        {
            Opened = true;
            return true;
        }

        public void Close()
        {
            Opened = false;
            TorchOn = false;
        }

        public bool SetFlashTorchMode(bool on)
        {
            if (!Opened || CameraDeviceType == DeviceType.Front)
            {
                return false;
            }
            TorchOn = on;
            return true;
        }
    }

    public class CameraDeviceBehaviour : CameraDeviceBaseBehaviour
    {
    }

    public enum RecordStatus
    {
        OnStarted,
        FailedToStart,
        FileSucceeded,
        FileFailed,
    }

    public class RecorderBehaviour : MonoBehaviour
    {
        public string outputFilePath;
        public event Action<RecordStatus, string> StatusUpdate;
        bool recording;
        float seconds;

        public void StartRecording()
        {
            CameraDeviceBaseBehaviour[] cameras = ARBuilder.Instance.CameraDeviceBehaviours;
            if (cameras.Length == 0 || !cameras[0].Opened)
            {
                StatusUpdate(RecordStatus.FailedToStart, "camera is not open");
                return;
            }
            recording = true;
            seconds = 0;
            StatusUpdate(RecordStatus.OnStarted, outputFilePath);
        }

        public void StopRecording()
        {
            if (!recording)
            {
                StatusUpdate(RecordStatus.FailedToStart, "not recording");
                return;
            }
            recording = false;
            try
            {
                // The output is a line of text with the recorded seconds, not the video that
                // EasyAR's recorder writes.
                File.WriteAllText(outputFilePath, "camera and scene, " + seconds.ToString("0.00") + " s");
            }
            catch (Exception e)
            {
                StatusUpdate(RecordStatus.FileFailed, e.Message);
                return;
            }
            StatusUpdate(RecordStatus.FileSucceeded, outputFilePath);
        }

        void Update()
        {
            if (recording)
            {
                seconds += Time.deltaTime;
            }
        }
    }
}
