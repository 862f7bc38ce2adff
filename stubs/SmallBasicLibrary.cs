// Stand-in for Microsoft's Small Basic library (Microsoft.SmallBasic.Library), which no registry serves:
// only the members that src/Draw.cs calls, written from those calls, drawn in a Windows Forms window
// that runs on a foreground UI thread of its own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
    public delegate void SmallBasicCallback();

    /// <summary>
    /// This stub's Primitive defines only subtraction and division, besides conversions from text,
    /// int, double and bool, while Small Basic's Primitive also has addition, multiplication and
    /// comparison operators.
    /// </summary>
    public struct Primitive
    {
        private readonly string value;
        public Primitive(string value)
        {
            this.value = value;
        }
        internal double Number
        {
            get
            {
                double number;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
            }
        }
        public static implicit operator Primitive(string value)
        {
            return new Primitive(value);
        }
        public static implicit operator Primitive(int value)
        {
            return new Primitive(value.ToString(CultureInfo.InvariantCulture));
        }
        public static implicit operator Primitive(double value)
        {
            return new Primitive(value.ToString(CultureInfo.InvariantCulture));
        }
        public static implicit operator Primitive(bool value)
        {
            return new Primitive(value ? "True" : "False");
        }
        public static implicit operator string(Primitive p)
        {
            return p.ToString();
        }
        public static Primitive operator -(Primitive a, Primitive b)
        {
            return a.Number - b.Number;
        }
        public static Primitive operator /(Primitive a, Primitive b)
        {
            return a.Number / b.Number;
        }
        public override string ToString()
        {
            return value ?? "";
        }
    }

    /// <summary>
    /// Only window, colour, pen and font properties exist in this stub, while Small Basic's
    /// GraphicsWindow also has drawing methods such as DrawLine and FillEllipse, and mouse and key
    /// events.
    /// </summary>
    public static class GraphicsWindow
    {
        internal static readonly Canvas form = Start();
        private static readonly Random random = new Random();
        internal static Color brush = Color.SlateBlue, pen = Color.Black;
        internal static float penWidth = 2, fontSize = 12;
        internal static string fontName = "Tahoma";
        internal static bool fontBold = true;

        private static Canvas Start()
        {
            Canvas created = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                created = new Canvas();
                IntPtr handle = created.Handle;
                created.FormClosed += (s, e) => Application.ExitThread();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return created;
        }
        internal static T Call<T>(Func<T> f)
        {
            return form.InvokeRequired ? (T)form.Invoke(f) : f();
        }
        internal static void Call(Action a)
        {
            Call(() => { a(); return 0; });
        }
        internal static Color ToColor(Primitive color)
        {
            return ColorTranslator.FromHtml(color);
        }
        public static void Hide()
        {
            Call(form.Hide);
        }
        public static void Show()
        {
            Call(form.Show);
        }
        /// <summary>
        /// Title, Left, Top, BackgroundColor and BrushColor can only be set in this stub, while
        /// Small Basic's GraphicsWindow also returns their values.
        /// </summary>
        public static Primitive Title
        {
            set { Call(() => form.Text = value); }
        }
        public static Primitive Width
        {
            get { return Call(() => form.ClientSize.Width); }
            set { Call(() => form.ClientSize = new Size((int)value.Number, form.ClientSize.Height)); }
        }
        public static Primitive Height
        {
            get { return Call(() => form.ClientSize.Height); }
            set { Call(() => form.ClientSize = new Size(form.ClientSize.Width, (int)value.Number)); }
        }
        public static Primitive Left
        {
            set { Call(() => form.Left = (int)value.Number); }
        }
        public static Primitive Top
        {
            set { Call(() => form.Top = (int)value.Number); }
        }
        public static Primitive CanResize
        {
            set
            {
                bool resizable = string.Equals(value, "True", StringComparison.OrdinalIgnoreCase);
                Call(() =>
                {
                    Size client = form.ClientSize;
                    form.FormBorderStyle = resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
                    form.MaximizeBox = resizable;
                    form.ClientSize = client;
                });
            }
        }
        public static Primitive BackgroundColor
        {
            set { Call(() => form.BackColor = ToColor(value)); }
        }
        public static Primitive GetRandomColor()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", random.Next(256), random.Next(256), random.Next(256));
        }
        public static Primitive BrushColor
        {
            set { brush = ToColor(value); }
        }
        public static Primitive PenColor
        {
            set { pen = ToColor(value); }
        }
        public static Primitive PenWidth
        {
            set { penWidth = (float)value.Number; }
        }
        public static Primitive FontName
        {
            set { fontName = value; }
        }
        public static Primitive FontBold
        {
            set { fontBold = string.Equals(value, "True", StringComparison.OrdinalIgnoreCase); }
        }
        public static Primitive FontSize
        {
            set { fontSize = (float)value.Number; }
        }
    }

    internal sealed class Canvas : Form
    {
        internal readonly List<Shape> shapes = new List<Shape>();
        public Canvas()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            StartPosition = FormStartPosition.Manual;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            foreach (Shape shape in shapes)
            {
                shape.Paint(e.Graphics);
            }
        }
    }

    internal sealed class Shape
    {
        internal string kind, name, text;
        internal float x, y, width, height;
        internal PointF[] points;
        internal Color pen = GraphicsWindow.pen, brush = GraphicsWindow.brush;
        internal float penWidth = GraphicsWindow.penWidth;
        internal Font font;
        internal Image image;
        internal int opacity = 100;

        private Color Fade(Color color)
        {
            return Color.FromArgb(color.A * opacity / 100, color);
        }
        internal void Paint(Graphics g)
        {
            using (Pen p = new Pen(Fade(pen), penWidth))
            using (SolidBrush b = new SolidBrush(Fade(brush)))
            {
                PointF[] moved = points == null ? null : Array.ConvertAll(points, q => new PointF(q.X + x, q.Y + y));
                switch (kind)
                {
                    case "Ellipse":
                        g.FillEllipse(b, x, y, width, height);
                        g.DrawEllipse(p, x, y, width, height);
                        break;
                    case "Rectangle":
                        g.FillRectangle(b, x, y, width, height);
                        g.DrawRectangle(p, x, y, width, height);
                        break;
                    case "Line":
                        g.DrawLine(p, moved[0], moved[1]);
                        break;
                    case "Triangle":
                        g.FillPolygon(b, moved);
                        g.DrawPolygon(p, moved);
                        break;
                    case "Text":
                        g.DrawString(text, font, b, x, y);
                        break;
                    case "Image":
                        if (image != null)
                        {
                            ImageAttributes attributes = new ImageAttributes();
                            attributes.SetColorMatrix(new ColorMatrix { Matrix33 = opacity / 100f });
                            g.DrawImage(image, new Rectangle((int)x, (int)y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                        }
                        break;
                }
            }
        }
    }

    public static class Desktop
    {
        public static Primitive Width
        {
            get { return Screen.PrimaryScreen.Bounds.Width; }
        }
        public static Primitive Height
        {
            get { return Screen.PrimaryScreen.Bounds.Height; }
        }
    }

    public static class ImageList
    {
        private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>();
        internal static Image Find(string name)
        {
            Image image;
            return images.TryGetValue(name, out image) ? image : null;
        }
        /// <summary>
        /// This stub reads only a file path, through Image.FromFile with backslashes swapped for
        /// the platform separator, while Small Basic's LoadImage also takes a web address.
        /// </summary>
        public static Primitive LoadImage(Primitive path)
        {
            Image image = Image.FromFile(((string)path).Replace('\\', System.IO.Path.DirectorySeparatorChar));
            string name = "ImageList" + (images.Count + 1);
            images[name] = image;
            return name;
        }
    }

    /// <summary>
    /// This stub only adds buttons, while Small Basic's Controls also adds text boxes and can move,
    /// hide and remove controls.
    /// </summary>
    public static class Controls
    {
        private static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        public static event SmallBasicCallback ButtonClicked;
        public static Primitive LastClickedButton { get; private set; }

        public static Primitive AddButton(Primitive caption, Primitive left, Primitive top)
        {
            return GraphicsWindow.Call(() =>
            {
                string name = "Button" + (buttons.Count + 1);
                Button button = new Button { Text = caption, Left = (int)left.Number, Top = (int)top.Number, BackColor = SystemColors.Control, ForeColor = SystemColors.ControlText };
                button.Click += (s, e) =>
                {
                    LastClickedButton = name;
                    if (ButtonClicked != null)
                    {
                        ButtonClicked();
                    }
                };
                buttons[name] = button;
                GraphicsWindow.form.Controls.Add(button);
                return (Primitive)name;
            });
        }
        public static void SetSize(Primitive control, Primitive width, Primitive height)
        {
            GraphicsWindow.Call(() =>
            {
                Button button;
                if (buttons.TryGetValue(control, out button))
                {
                    button.Size = new Size((int)width.Number, (int)height.Number);
                }
            });
        }
    }

    /// <summary>
    /// This stub's timer has no Pause or Resume, unlike Small Basic's Timer, which has both.
    /// </summary>
    public static class Timer
    {
        private static readonly System.Windows.Forms.Timer timer = GraphicsWindow.Call(() => new System.Windows.Forms.Timer());
        public static event SmallBasicCallback Tick;

        static Timer()
        {
            timer.Tick += (s, e) =>
            {
                if (Tick != null)
                {
                    Tick();
                }
            };
        }
        public static Primitive Interval
        {
            set
            {
                GraphicsWindow.Call(() =>
                {
                    timer.Interval = (int)value.Number;
                    timer.Start();
                });
            }
        }
    }

    /// <summary>
    /// Shapes here can only be added, moved, given new text and faded, while Small Basic's Shapes
    /// can also be removed, hidden, rotated, zoomed and animated.
    /// </summary>
    public static class Shapes
    {
        private static int count;

        private static Primitive Add(string kind, Action<Shape> set)
        {
            return GraphicsWindow.Call(() =>
            {
                Shape shape = new Shape { kind = kind, name = kind + ++count };
                set(shape);
                GraphicsWindow.form.shapes.Add(shape);
                GraphicsWindow.form.Invalidate();
                return (Primitive)shape.name;
            });
        }
        private static Primitive AddPoints(string kind, params Primitive[] xy)
        {
            return Add(kind, shape =>
            {
                shape.points = new PointF[xy.Length / 2];
                for (int i = 0; i < shape.points.Length; i++)
                {
                    shape.points[i] = new PointF((float)xy[2 * i].Number, (float)xy[2 * i + 1].Number);
                }
                shape.x = shape.points.Min(q => q.X);
                shape.y = shape.points.Min(q => q.Y);
                shape.points = Array.ConvertAll(shape.points, q => new PointF(q.X - shape.x, q.Y - shape.y));
            });
        }
        private static void Change(Primitive name, Action<Shape> change)
        {
            GraphicsWindow.Call(() =>
            {
                Shape shape = GraphicsWindow.form.shapes.Find(s => s.name == name);
                if (shape != null)
                {
                    change(shape);
                    GraphicsWindow.form.Invalidate();
                }
            });
        }
        public static Primitive AddEllipse(Primitive width, Primitive height)
        {
            return Add("Ellipse", shape => { shape.width = (float)width.Number; shape.height = (float)height.Number; });
        }
        public static Primitive AddRectangle(Primitive width, Primitive height)
        {
            return Add("Rectangle", shape => { shape.width = (float)width.Number; shape.height = (float)height.Number; });
        }
        public static Primitive AddLine(Primitive x1, Primitive y1, Primitive x2, Primitive y2)
        {
            return AddPoints("Line", x1, y1, x2, y2);
        }
        public static Primitive AddTriangle(Primitive x1, Primitive y1, Primitive x2, Primitive y2, Primitive x3, Primitive y3)
        {
            return AddPoints("Triangle", x1, y1, x2, y2, x3, y3);
        }
        public static Primitive AddText(Primitive text)
        {
            Font font = new Font(GraphicsWindow.fontName, GraphicsWindow.fontSize, GraphicsWindow.fontBold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            return Add("Text", shape => { shape.text = text; shape.font = font; });
        }
        /// <summary>
        /// A name that LoadImage did not return gives a null image, which Paint skips, so nothing
        /// shows; Small Basic's AddImage also accepts an address directly in place of a name.
        /// </summary>
        public static Primitive AddImage(Primitive imageName)
        {
            Image image = ImageList.Find(imageName);
            return Add("Image", shape => shape.image = image);
        }
        public static void SetText(Primitive shapeName, Primitive text)
        {
            Change(shapeName, shape => shape.text = text);
        }
        public static void Move(Primitive shapeName, Primitive x, Primitive y)
        {
            Change(shapeName, shape => { shape.x = (float)x.Number; shape.y = (float)y.Number; });
        }
        public static void SetOpacity(Primitive shapeName, Primitive level)
        {
            Change(shapeName, shape => shape.opacity = (int)level.Number);
        }
    }
}
