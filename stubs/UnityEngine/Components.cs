// Stand-in for the Unity engine's built-in components (namespace UnityEngine), called members only: they keep
// the state that scripts set (speed, volume, playing), with no rendering or sound output.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name gets a new state here, unlike Unity, which returns null.
                if (!states.ContainsKey(name))
                {
                    states[name] = new AnimationState();
                }
                return states[name];
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        public void Clear()
        {
            vertices = new Vector3[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        /// <summary>
        /// Gives back the assigned mesh itself, unlike Unity, which duplicates a shared mesh on
        /// first access.
        /// </summary>
        public Mesh mesh { get { return shared ?? (shared = new Mesh()); } set { shared = value; } }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
    }
}
