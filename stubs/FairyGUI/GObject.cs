// Stand-in for FairyGUI (namespace FairyGUI), called members only: a real object tree built from the package
// file, with names, controllers, transitions, lists that create and render their items, selection and events.
// A host's Tap reaches an object only when it and its parents are shown and touchable; tweens and transitions
// complete at once. GRoot.Print lists the shown tree for the example's `show`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);
    public delegate void ListItemRenderer(int index, GObject item);

    public class EventContext
    {
        public object data;
    }

    public class EventListener
    {
        List<Delegate> callbacks = new List<Delegate>();

        public void Add(EventCallback0 callback)
        {
            callbacks.Add(callback);
        }

        public void Add(EventCallback1 callback)
        {
            callbacks.Add(callback);
        }

        public void Set(EventCallback0 callback)
        {
            callbacks.Clear();
            Add(callback);
        }

        public void Set(EventCallback1 callback)
        {
            callbacks.Clear();
            Add(callback);
        }

        public void Call()
        {
            Call(null);
        }

        public void Call(object data)
        {
            EventContext context = new EventContext { data = data };
            foreach (Delegate d in callbacks.ToArray())
            {
                if (d is EventCallback0)
                {
                    ((EventCallback0)d)();
                }
                else
                {
                    ((EventCallback1)d)(context);
                }
            }
        }
    }

    public class Controller
    {
        public string name;
        public int selectedIndex;
    }

    public class Transition
    {
        public string name;
        public int playTimes;
        /// <summary>
        /// playing is always false in this stub, while FairyGUI reports true during playback. Play
        /// only counts calls, and Stop does nothing.
        /// </summary>
        public bool playing { get { return false; } }

        public void Play()
        {
            playTimes++;
        }

        public void Stop()
        {
        }
    }

    public class NTexture
    {
        public Texture2D nativeTexture;

        public NTexture(Texture2D texture)
        {
            nativeTexture = texture;
        }
    }

    public class Timers
    {
        public static Timers inst = new Timers();

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(routine);
        }
    }

    public class GObject
    {
        public string name;
        public GComponent parent { get; internal set; }
        public float x;
        public float y;
        public float width;
        public float height;
        public float alpha = 1;
        public float rotation;
        public bool visible = true;
        public bool touchable = true;
        internal string gear;
        public EventListener onClick = new EventListener();
        public EventListener onTouchBegin = new EventListener();
        public EventListener onTouchEnd = new EventListener();
        public virtual string icon { get; set; }
        public virtual string text { get; set; }

        public GComponent asCom { get { return this as GComponent; } }
        public GButton asButton { get { return this as GButton; } }
        public GList asList { get { return this as GList; } }
        public GProgressBar asProgress { get { return this as GProgressBar; } }
        public GTextField asTextField { get { return this as GTextField; } }
        public GLoader asLoader { get { return this as GLoader; } }
        public GImage asImage { get { return this as GImage; } }

        public bool shown
        {
            get
            {
                if (!visible)
                {
                    return false;
                }
                if (gear == null)
                {
                    return true;
                }
                string[] g = gear.Split(':');
                return parent != null && parent.GetController(g[0]).selectedIndex == int.Parse(g[1]);
            }
        }

        bool reachable
        {
            get { return this == GRoot.inst || (shown && touchable && parent != null && parent.reachable); }
        }

        public bool Tap()
        {
            if (!reachable)
            {
                return false;
            }
            onTouchBegin.Call();
            onClick.Call();
            onTouchEnd.Call();
            return true;
        }

        public void TweenMoveY(float endValue, float duration)
        {
            y = endValue;
        }

        public void TweenFade(float endValue, float duration)
        {
            alpha = endValue;
        }

        public void TweenRotate(float endValue, float duration)
        {
            rotation = endValue;
        }

        /// <summary>
        /// This stub ignores the pivot, while FairyGUI sets the point that rotation and scaling
        /// turn around.
        /// </summary>
        public void SetPivot(float xv, float yv)
        {
        }

        public void SetXY(float xv, float yv)
        {
            x = xv;
            y = yv;
        }

        public void Dispose()
        {
            if (parent != null)
            {
                parent.RemoveChild(this);
            }
        }
    }

    public class GImage : GObject
    {
    }

    public class GTextField : GObject
    {
    }

    public class GLoader : GObject
    {
        string source;
        public NTexture texture;

        public string url
        {
            get { return source; }
            set
            {
                source = value;
                texture = null;
                if (!string.IsNullOrEmpty(value) && !value.StartsWith("ui://"))
                {
                    LoadExternal();
                }
            }
        }

        public override string icon { get { return url; } set { url = value; } }

        protected virtual void LoadExternal()
        {
        }

        protected void onExternalLoadSuccess(NTexture texture)
        {
            this.texture = texture;
        }

        protected void onExternalLoadFailed()
        {
            texture = null;
        }
    }

    public class GComponent : GObject
    {
        internal List<GObject> children = new List<GObject>();
        internal List<Controller> controllers = new List<Controller>();
        internal List<Transition> transitions = new List<Transition>();

        public int numChildren { get { return children.Count; } }

        public GObject AddChild(GObject child)
        {
            if (child.parent != null)
            {
                child.parent.RemoveChild(child);
            }
            children.Add(child);
            child.parent = this;
            return child;
        }

        public GObject RemoveChild(GObject child)
        {
            children.Remove(child);
            child.parent = null;
            return child;
        }

        public GObject GetChild(string name)
        {
            return children.Find(c => c.name == name);
        }

        public GObject GetChildAt(int index)
        {
            return children[index];
        }

        public Controller GetController(string name)
        {
            return controllers.Find(c => c.name == name);
        }

        public Transition GetTransition(string name)
        {
            return transitions.Find(t => t.name == name);
        }
    }

    public class GButton : GComponent
    {
        string iconUrl;

        public override string icon
        {
            get { return iconUrl; }
            set
            {
                iconUrl = value;
                GLoader loader = GetChild("icon") as GLoader;
                if (loader != null)
                {
                    loader.url = value;
                }
            }
        }

        public string title { get { return text; } set { text = value; } }

        /// <summary>
        /// Does nothing in this stub. FairyGUI shows the button's pressed state when downEffect is
        /// set.
        /// </summary>
        public void FireClick(bool downEffect)
        {
        }
    }

    public class GProgressBar : GComponent
    {
        public double max = 100;
        public double value;

        public void TweenValue(double endValue, float duration)
        {
            value = endValue;
        }
    }

    public class GList : GComponent
    {
        internal string defaultItem;
        public ListItemRenderer itemRenderer;
        public EventListener onClickItem = new EventListener();
        public int selectedIndex = -1;

        public int numItems
        {
            get { return numChildren; }
            set
            {
                // Every item is dropped and recreated from defaultItem, so handlers added to
                // earlier items are lost. FairyGUI instead keeps or pools existing items.
                while (numChildren > 0)
                {
                    RemoveChild(children[0]);
                }
                for (int i = 0; i < value; i++)
                {
                    GObject item = UIPackage.CreateObject(defaultItem);
                    AddChild(item);
                    item.onClick.Add(() =>
                    {
                        selectedIndex = children.IndexOf(item);
                        onClickItem.Call(item);
                    });
                    itemRenderer(i, item);
                }
                if (selectedIndex >= value)
                {
                    selectedIndex = -1;
                }
            }
        }

        public void ClearSelection()
        {
            selectedIndex = -1;
        }

        public bool TapItem(int index)
        {
            onTouchBegin.Call();
            bool tapped = index < numChildren && GetChildAt(index).Tap();
            onTouchEnd.Call();
            return tapped;
        }
    }

    public class GRoot : GComponent
    {
        public static GRoot inst = new GRoot();

        /// <summary>
        /// The design size is simply copied into width and height, ignoring the screen and
        /// screenMatchMode. FairyGUI derives a scale factor from the screen size, and the root's
        /// size from that.
        /// </summary>
        public void SetContentScaleFactor(int designResolutionX, int designResolutionY, UIContentScaler.ScreenMatchMode screenMatchMode)
        {
            width = designResolutionX;
            height = designResolutionY;
        }

        public GObject Find(string path)
        {
            foreach (GObject top in children)
            {
                GObject obj = top;
                foreach (string part in path.Split('/'))
                {
                    obj = obj is GComponent ? ((GComponent)obj).GetChild(part) : null;
                }
                if (obj != null)
                {
                    return obj;
                }
            }
            return null;
        }

        public string Print()
        {
            StringBuilder sb = new StringBuilder();
            Print(sb, this, "");
            return sb.ToString();
        }

        static void Print(StringBuilder sb, GComponent com, string indent)
        {
            foreach (GObject c in com.children)
            {
                if (!c.shown)
                {
                    continue;
                }
                sb.Append(indent + c.name + " y=" + c.y);
                if (!string.IsNullOrEmpty(c.text))
                {
                    sb.Append(" \"" + c.text + "\"");
                }
                if (c.icon != null)
                {
                    sb.Append(" icon=" + c.icon);
                }
                if (c is GLoader && ((GLoader)c).texture != null)
                {
                    sb.Append(" (loaded)");
                }
                if (c is GProgressBar)
                {
                    sb.Append(" value=" + ((GProgressBar)c).value.ToString("0.#") + "/" + ((GProgressBar)c).max.ToString("0.#"));
                }
                if (c is GList)
                {
                    sb.Append(" selected=" + ((GList)c).selectedIndex);
                }
                if (!c.touchable || c.alpha < 1)
                {
                    sb.Append(" untouchable=" + !c.touchable + " alpha=" + c.alpha);
                }
                if (c is GComponent)
                {
                    foreach (Controller ctrl in ((GComponent)c).controllers)
                    {
                        sb.Append(" [" + ctrl.name + "=" + ctrl.selectedIndex + "]");
                    }
                }
                sb.AppendLine();
                if (c is GComponent)
                {
                    Print(sb, (GComponent)c, indent + "  ");
                }
            }
        }
    }
}
