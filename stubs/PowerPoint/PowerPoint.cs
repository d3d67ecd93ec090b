// Stand-in for PowerPoint, not PowerPoint: plain classes with the members of its object model that
// this program calls. One PowerPoint per machine, shared by every Application, holds the decks, read
// from text files (slides separated by a blank line, each line one paragraph of the slide's first
// text), and their shows, all under one lock. It prints a line each time the slide on screen changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        internal static readonly object machine = new object();
        internal static readonly Presentations presentations = new Presentations();
        private static string lastShown;

        /// <summary>There is no window to show.</summary>
        public MsoTriState Visible
        {
            set { }
        }

        public Presentations Presentations
        {
            get { return presentations; }
        }

        /// <summary>The presentation opened last.</summary>
        public Presentation ActivePresentation
        {
            get
            {
                lock (machine)
                {
                    if (presentations.open.Count == 0)
                    {
                        throw new COMException("No presentation is open.");
                    }
                    return presentations.open[presentations.open.Count - 1];
                }
            }
        }

        public SlideShowWindows SlideShowWindows
        {
            get { return new SlideShowWindows(); }
        }

        public void Activate()
        {
        }

        public void Quit()
        {
            lock (machine)
            {
                foreach (Presentation presentation in presentations.open.ToArray())
                {
                    presentation.Close();
                }
            }
        }

        internal static bool IsTrue(MsoTriState state)
        {
            return state == MsoTriState.msoTrue || state == MsoTriState.msoCTrue;
        }

        internal static void Shown(Presentation presentation, int slide, string view)
        {
            string line = "PowerPoint: slide " + slide + " of " + presentation.Slides.Count + " (" + view + ")";
            if (line != lastShown)
            {
                Console.WriteLine(line);
                lastShown = line;
            }
        }
    }

    public class Presentations
    {
        internal readonly List<Presentation> open = new List<Presentation>();

        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            string deck;
            try
            {
                deck = File.ReadAllText(fileName);
            }
            catch (IOException e)
            {
                throw new COMException("PowerPoint couldn't open the file " + fileName + ".", e);
            }
            lock (Application.machine)
            {
                Presentation presentation = new Presentation(deck);
                open.Add(presentation);
                return presentation;
            }
        }
    }

    public class Presentation
    {
        internal SlideShowWindow show;
        internal int selected = 1;

        internal Presentation(string deck)
        {
            string[] slides = deck.Replace("\r", "").Trim('\n').Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
            Slides = new Slides(slides.Select((text, i) => new Slide(this, i + 1, text.Trim('\n').Split('\n'))).ToList());
            SlideShowSettings = new SlideShowSettings(this);
        }

        public Slides Slides { get; private set; }

        public SlideShowSettings SlideShowSettings { get; private set; }

        /// <summary>The running show's window; throws while no show runs.</summary>
        public SlideShowWindow SlideShowWindow
        {
            get
            {
                lock (Application.machine)
                {
                    if (show == null)
                    {
                        throw new COMException("No slide show is running.");
                    }
                    return show;
                }
            }
        }

        public void Close()
        {
            lock (Application.machine)
            {
                Application.presentations.open.Remove(this);
                if (show != null)
                {
                    show.View.Exit();
                }
            }
        }

        internal bool IsOpen
        {
            get { return Application.presentations.open.Contains(this); }
        }
    }

    public class Slides
    {
        private readonly List<Slide> slides;

        internal Slides(List<Slide> slides)
        {
            this.slides = slides;
        }

        public int Count
        {
            get { return slides.Count; }
        }

        /// <summary>1-based.</summary>
        public Slide this[int index]
        {
            get
            {
                if (index < 1 || index > slides.Count)
                {
                    throw new COMException("Slide " + index + " is out of range.");
                }
                return slides[index - 1];
            }
        }
    }

    public class Slide
    {
        private readonly Presentation presentation;

        internal Slide(Presentation presentation, int index, string[] paragraphs)
        {
            this.presentation = presentation;
            SlideIndex = index;
            Shapes = new Shapes(paragraphs.Select(text => new Paragraph()).ToList());
            SlideShowTransition = new SlideShowTransition();
        }

        public int SlideIndex { get; private set; }

        public int SlideNumber
        {
            get { return SlideIndex; }
        }

        public Shapes Shapes { get; private set; }

        public SlideShowTransition SlideShowTransition { get; private set; }

        /// <summary>Selects the slide in edit view.</summary>
        public void Select()
        {
            lock (Application.machine)
            {
                presentation.selected = SlideIndex;
                if (presentation.show == null && presentation.IsOpen)
                {
                    Application.Shown(presentation, SlideIndex, "edit");
                }
            }
        }
    }

    public class SlideShowTransition
    {
        private MsoTriState hidden;
        private float advanceTime;

        public MsoTriState Hidden
        {
            get { lock (Application.machine) return hidden; }
            set { lock (Application.machine) hidden = value; }
        }

        public float AdvanceTime
        {
            get { lock (Application.machine) return advanceTime; }
            set { lock (Application.machine) advanceTime = value; }
        }
    }

    /// <summary>A slide holds one shape: its text.</summary>
    public class Shapes
    {
        private readonly Shape text;

        internal Shapes(List<Paragraph> paragraphs)
        {
            text = new Shape { TextFrame = new TextFrame { TextRange = new TextRange(paragraphs) } };
        }

        public Shape Item(int index)
        {
            if (index != 1)
            {
                throw new COMException("Shape " + index + " is out of range.");
            }
            return text;
        }
    }

    public class Shape
    {
        public TextFrame TextFrame { get; internal set; }
    }

    public class TextFrame
    {
        public TextRange TextRange { get; internal set; }
    }

    /// <summary>A paragraph of a slide's text; only its colour is kept.</summary>
    internal class Paragraph
    {
        internal int Color;
    }

    public class TextRange
    {
        private readonly List<Paragraph> paragraphs;

        internal TextRange(List<Paragraph> paragraphs)
        {
            this.paragraphs = paragraphs;
        }

        /// <summary>The paragraphs from start (1-based), length of them.</summary>
        public TextRange Paragraphs(int start, int length)
        {
            if (start < 1 || start - 1 + length > paragraphs.Count)
            {
                throw new COMException("Paragraph " + start + " is out of range.");
            }
            return new TextRange(paragraphs.GetRange(start - 1, length));
        }

        public Font Font
        {
            get { return new Font { Color = new ColorFormat(paragraphs) }; }
        }
    }

    public class Font
    {
        public ColorFormat Color { get; internal set; }
    }

    public class ColorFormat
    {
        private readonly List<Paragraph> paragraphs;

        internal ColorFormat(List<Paragraph> paragraphs)
        {
            this.paragraphs = paragraphs;
        }

        /// <summary>The colour of the first paragraph; setting it colours them all.</summary>
        public int RGB
        {
            get { lock (Application.machine) return paragraphs[0].Color; }
            set
            {
                lock (Application.machine)
                {
                    paragraphs.ForEach(paragraph => paragraph.Color = value);
                }
            }
        }
    }

    public class SlideShowSettings
    {
        private readonly Presentation presentation;
        private MsoTriState loopUntilStopped;

        internal SlideShowSettings(Presentation presentation)
        {
            this.presentation = presentation;
        }

        public MsoTriState LoopUntilStopped
        {
            get { lock (Application.machine) return loopUntilStopped; }
            set { lock (Application.machine) loopUntilStopped = value; }
        }

        /// <summary>Starts a show at the first slide not hidden.</summary>
        public SlideShowWindow Run()
        {
            lock (Application.machine)
            {
                presentation.show = new SlideShowWindow(presentation);
                presentation.show.View.GotoSlide(Math.Max(1, presentation.show.View.Visible(0, 1)));
                return presentation.show;
            }
        }
    }

    /// <summary>The windows of the running shows, 1-based.</summary>
    public class SlideShowWindows
    {
        public SlideShowWindow this[int index]
        {
            get
            {
                lock (Application.machine)
                {
                    SlideShowWindow[] running = Application.presentations.open.Where(p => p.show != null).Select(p => p.show).ToArray();
                    if (index < 1 || index > running.Length)
                    {
                        throw new COMException("Slide show window " + index + " is out of range.");
                    }
                    return running[index - 1];
                }
            }
        }
    }

    public class SlideShowWindow
    {
        internal SlideShowWindow(Presentation presentation)
        {
            View = new SlideShowView(presentation, this);
        }

        public SlideShowView View { get; private set; }

        /// <summary>msoTrue while its show runs.</summary>
        public MsoTriState IsFullScreen
        {
            get
            {
                lock (Application.machine)
                {
                    return View.Running ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
            }
        }

        public void Activate()
        {
        }
    }

    public class SlideShowView
    {
        private readonly Presentation presentation;
        private readonly SlideShowWindow window;
        private int current;

        internal SlideShowView(Presentation presentation, SlideShowWindow window)
        {
            this.presentation = presentation;
            this.window = window;
        }

        internal bool Running
        {
            get { return presentation.show == window; }
        }

        /// <summary>The slide on show, or the last one shown once the show has ended.</summary>
        public Slide Slide
        {
            get { lock (Application.machine) return presentation.Slides[current]; }
        }

        /// <summary>The next slide not hidden; past the last it wraps when looping, else the show ends.</summary>
        public void Next()
        {
            lock (Application.machine)
            {
                if (!Running)
                {
                    return;
                }
                int next = Visible(current, 1);
                if (next == 0 && Application.IsTrue(presentation.SlideShowSettings.LoopUntilStopped))
                {
                    next = Visible(0, 1);
                }
                if (next == 0)
                {
                    Exit();
                }
                else
                {
                    GotoSlide(next);
                }
            }
        }

        /// <summary>The previous slide not hidden; before the first it wraps when looping, else stays.</summary>
        public void Previous()
        {
            lock (Application.machine)
            {
                if (!Running)
                {
                    return;
                }
                int previous = Visible(current, -1);
                if (previous == 0 && Application.IsTrue(presentation.SlideShowSettings.LoopUntilStopped))
                {
                    previous = Visible(presentation.Slides.Count + 1, -1);
                }
                if (previous != 0)
                {
                    GotoSlide(previous);
                }
            }
        }

        public void GotoSlide(int index)
        {
            lock (Application.machine)
            {
                if (index < 1 || index > presentation.Slides.Count)
                {
                    throw new COMException("Slide " + index + " is out of range.");
                }
                current = index;
                Application.Shown(presentation, current, "show");
            }
        }

        /// <summary>Ends the show, back to edit view; throws once it has ended, as its window is gone.</summary>
        public void Exit()
        {
            lock (Application.machine)
            {
                if (!Running)
                {
                    throw new COMException("The slide show has ended.");
                }
                presentation.show = null;
                if (presentation.IsOpen)
                {
                    Application.Shown(presentation, presentation.selected, "edit");
                }
            }
        }

        /// <summary>The first slide not hidden from index in the given step, or 0.</summary>
        internal int Visible(int index, int step)
        {
            for (int i = index + step; i >= 1 && i <= presentation.Slides.Count; i += step)
            {
                if (!Application.IsTrue(presentation.Slides[i].SlideShowTransition.Hidden))
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
