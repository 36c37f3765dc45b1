// A small working replacement for the FairyGUI UI runtime, which is not served here. A UIPanel
// builds its view from the XML file UI/<componentName>.xml beside the program (the project ships
// them under src/Assets/Resources/UI/): <component>, <text> and <graph> children, transitions with
// a duration in seconds, and controllers with their pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    public delegate void PlayCompleteCallback();

    public class UIPanel : MonoBehaviour
    {
        public string componentName;
        GComponent _ui;

        public GComponent ui
        {
            get
            {
                if (_ui == null)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, "UI", componentName + ".xml");
                    _ui = (GComponent)GObject.Create(XElement.Load(path));
                }
                return _ui;
            }
        }
    }

    public class DisplayObject
    {
        public readonly NGraphics graphics = new NGraphics();
    }

    public class NGraphics
    {
        public readonly MeshRenderer meshRenderer = new MeshRenderer();
    }

    public class GObject
    {
        public string name;
        public readonly DisplayObject displayObject = new DisplayObject();

        public GTextField asTextField { get { return this as GTextField; } }
        public GComponent asCom { get { return this as GComponent; } }

        internal static GObject Create(XElement e)
        {
            GObject obj = e.Name == "component" ? new GComponent(e) : e.Name == "text" ? new GTextField { text = (string)e.Attribute("text") ?? "" } : new GObject();
            obj.name = (string)e.Attribute("name");
            return obj;
        }
    }

    public class GTextField : GObject
    {
        public string text;
    }

    public class GComponent : GObject
    {
        readonly List<GObject> _children = new List<GObject>();
        readonly List<Transition> _transitions = new List<Transition>();
        readonly List<Controller> _controllers = new List<Controller>();

        internal GComponent(XElement e)
        {
            foreach (XElement child in e.Elements())
            {
                string name = (string)child.Attribute("name");
                if (child.Name == "transition")
                {
                    _transitions.Add(new Transition(name, (float)child.Attribute("duration")));
                }
                else if (child.Name == "controller")
                {
                    _controllers.Add(new Controller(name, ((string)child.Attribute("pages")).Split(',')));
                }
                else
                {
                    _children.Add(Create(child));
                }
            }
        }

        public int numChildren { get { return _children.Count; } }

        public GObject GetChildAt(int index) { return _children[index]; }
        public GObject GetChild(string name) { return _children.Find(c => c.name == name); }
        public Transition GetTransition(string name) { return _transitions.Find(t => t.name == name); }
        public Controller GetController(string name) { return _controllers.Find(c => c.name == name); }
    }

    public class Controller
    {
        public readonly string name;
        readonly string[] _pages;
        int _selectedIndex;

        internal Controller(string name, string[] pages) { this.name = name; _pages = pages; }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < -1 || value >= _pages.Length)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Invalid selected index");
                }
                // Only the index is stored here. In FairyGUI, a change of page also fires
                // onChanged and updates the children tied to the controller through gears.
                _selectedIndex = value;
            }
        }
    }

    // Plays for its duration with the engine's frames, then calls back; playing it again restarts it.
    public class Transition
    {
        public readonly string name;
        readonly float _duration;
        float _elapsed;
        PlayCompleteCallback _onComplete;

        internal Transition(string name, float duration) { this.name = name; _duration = duration; }

        bool _playing;

        public void Play() { Play(null); }

        public void Play(PlayCompleteCallback onComplete)
        {
            _elapsed = 0;
            _onComplete = onComplete;
            if (_playing)
            {
                return;
            }
            _playing = true;
            Updater.Add(dt =>
            {
                _elapsed += dt;
                if (_elapsed < _duration)
                {
                    return false;
                }
                _playing = false;
                _onComplete?.Invoke();
                return true;
            });
        }
    }
}
