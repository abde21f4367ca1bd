// Stand-in for the Unity engine (not Unity itself): sprites, sound and the animator. There is no
// renderer and no speaker: sprites and colours only hold their values, and a sound is a console line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    [Serializable]
    public class AnimationEvent {
        public float time;
        public string functionName;
    }

    /// <summary>A clip that its animator plays on the trigger of the same name, in a state tagged with that name.</summary>
    public class AnimationClip : Object {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public struct AnimatorStateInfo {
        internal string tag;
        public bool IsTag(string tag) => this.tag == tag;
    }

    /// <summary>Its clips stand for the controller asset; a trigger with no clip plays nothing.</summary>
    public class Animator : Behaviour {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public bool logWarnings = true;
        AnimationClip playing;
        float clipTime;

        /// <summary>No clip plays on a bool, so nothing follows from it.</summary>
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) {
            var clip = clips.FirstOrDefault(c => c.name == name);
            if (clip == null) return;
            playing = clip;
            clipTime = 0;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { tag = playing?.name };

        /// <summary>Plays on; an event whose time is passed calls its function on the object's scripts.</summary>
        internal void Advance(float deltaTime) {
            if (playing == null) return;
            var clip = playing;
            float from = clipTime;
            clipTime += deltaTime;
            foreach (var e in clip.events.Where(e => e.time >= from && e.time < clipTime)) gameObject.SendMessage(e.functionName);
            if (clipTime >= clip.length && playing == clip) playing = null;
        }
    }
}
