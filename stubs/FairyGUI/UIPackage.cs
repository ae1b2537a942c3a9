// Stand-in for FairyGUI's packages (namespace FairyGUI): AddPackage reads the package as plain XML
// (<path>.xml beside the build), CreateObject builds a fresh object tree from one of its components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FairyGUI
{
    public class UIContentScaler
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            MatchWidth,
            MatchHeight,
        }
    }

    public class UIObjectFactory
    {
        static Type loaderType = typeof(GLoader);

        public static void SetLoaderExtension(Type type)
        {
            loaderType = type;
        }

        internal static GObject NewObject(string type)
        {
            switch (type)
            {
                case "button": return new GButton();
                case "list": return new GList();
                case "progress": return new GProgressBar();
                case "text": return new GTextField();
                case "image": return new GImage();
                case "loader": return (GLoader)Activator.CreateInstance(loaderType);
                default: return new GComponent();
            }
        }
    }

    public class UIPackage
    {
        static Dictionary<string, XElement> packages = new Dictionary<string, XElement>();
        public string name;

        public static UIPackage AddPackage(string assetPath)
        {
            XElement root = XElement.Load(Path.Combine(AppContext.BaseDirectory, assetPath + ".xml"));
            UIPackage pkg = new UIPackage { name = (string)root.Attribute("name") };
            packages[pkg.name] = root;
            return pkg;
        }

        /// <summary>
        /// An unknown package or resource throws here, unlike FairyGUI, which returns null.
        /// </summary>
        public static GObject CreateObject(string pkgName, string resName)
        {
            return Build(pkgName, Find(pkgName, resName));
        }

        internal static GObject CreateObject(string url)
        {
            string[] parts = url.Split('/');
            return CreateObject(parts[0], parts[1]);
        }

        static XElement Find(string pkgName, string resName)
        {
            return packages[pkgName].Elements().First(e => (string)e.Attribute("name") == resName);
        }

        static GObject Build(string pkgName, XElement e)
        {
            GObject obj = UIObjectFactory.NewObject(e.Name.LocalName);
            XElement template = e.Attribute("src") == null ? null : Find(pkgName, e.Attribute("src").Value);
            GComponent com = obj as GComponent;
            IEnumerable<XElement> parts = template == null ? e.Elements() : template.Elements().Concat(e.Elements());
            foreach (XElement child in parts)
            {
                string name = (string)child.Attribute("name");
                if (child.Name == "controller")
                {
                    // Controllers and transitions keep only their name here, with no pages or
                    // animation steps, unlike FairyGUI.
                    com.controllers.Add(new Controller { name = name });
                }
                else if (child.Name == "transition")
                {
                    com.transitions.Add(new Transition { name = name });
                }
                else
                {
                    com.AddChild(Build(pkgName, child));
                }
            }
            IEnumerable<XAttribute> attributes = template == null ? e.Attributes() : template.Attributes().Concat(e.Attributes());
            foreach (XAttribute a in attributes)
            {
                Apply(obj, a.Name.LocalName, a.Value);
            }
            if (obj is GList)
            {
                ((GList)obj).defaultItem = pkgName + "/" + (string)e.Attribute("item");
            }
            return obj;
        }

        static void Apply(GObject obj, string attribute, string value)
        {
            switch (attribute)
            {
                case "name": obj.name = value; break;
                case "x": obj.x = float.Parse(value); break;
                case "y": obj.y = float.Parse(value); break;
                case "width": obj.width = float.Parse(value); break;
                case "height": obj.height = float.Parse(value); break;
                case "alpha": obj.alpha = float.Parse(value); break;
                case "visible": obj.visible = bool.Parse(value); break;
                case "touchable": obj.touchable = bool.Parse(value); break;
                case "text": obj.text = value; break;
                case "icon": obj.icon = value; break;
                case "gear": obj.gear = value; break;
            }
        }
    }
}
