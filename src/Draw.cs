/*
 * Runs a Small Basic graphics window where six buttons each add a randomly coloured, sized and
 * placed shape, and a timer randomly fades the shapes in and out. The constructor calls Init to
 * size the window fields and fill the image and shape-name arrays with empty strings. Prepare must
 * run after that: it opens and centres the window, loads six images and calls CreateGUI, which
 * adds the buttons and subscribes OnClick and OnTick. OnClick advances nShapes and dispatches to
 * one Add method, which stores the new shape's name at name[nShapes]; OnTick reads every entry of
 * that array.
 */
namespace DrawUnit
{
    public class Draw
    {
        /// <summary>
        /// Window size in pixels; CreateGUI and the Add methods derive button and shape positions
        /// from these fields, so Init must run before them.
        /// </summary>
        internal int width;
        internal int height;
        /// <summary>
        /// Centre of the window, 320 by 240 with the default 640 by 480 size.
        /// </summary>
        internal int CX;
        internal int CY;
        internal const int GWWIDTH = 640;
        internal const int GWHEIGHT = 480;
        /// <summary>
        /// Control names returned by AddButton. OnClick compares the last clicked button against
        /// these, so slot order must match its dispatch order.
        /// </summary>
        internal string[] btn;
        /// <summary>
        /// Image-list names filled by Prepare from 1.png to 6.png; AddImage picks one of them at
        /// random.
        /// </summary>
        internal string[] img;
        internal const int N_IMAGE = 6;
        /// <summary>
        /// Small Basic shape names, one per slot. Slot 0 is never filled because OnClick increments
        /// nShapes before any Add method writes name[nShapes].
        /// </summary>
        internal string[] name;
        internal const int N_SHAPES = 100;
        /// <summary>
        /// Index of the last slot written in name; zero means no shape has been added yet.
        /// </summary>
        internal int nShapes;
        public Draw()
        {
            Init();
        }
        /// <summary>
        /// Resets the window geometry, clears both arrays and sets the shape count to zero. Every
        /// unused slot holds an empty string rather than null, and OnTick walks all of them.
        /// </summary>
        public void Init()
        {
            width = GWWIDTH;
            height = GWHEIGHT;
            CX = width / 2;
            CY = height / 2;
            int imageCount = N_IMAGE;
            string[] images = new string[imageCount];
            int k = 0;
            while (true)
            {
                if (k >= imageCount)
                {
                    break;
                }

                images[k] = "";
                k++;
            }

            img = images;
            int shapeCount = N_SHAPES;
            string[] shapeNames = new string[shapeCount];
            int j = 0;
            while (true)
            {
                if (j >= shapeCount)
                {
                    break;
                }

                shapeNames[j] = "";
                j++;
            }

            name = shapeNames;
            nShapes = 0;
        }
        /// <summary>
        /// Hides the window while its title and size change and shows it again before centring. The
        /// centring reads GraphicsWindow.Width and Height back, so with the 640 by 480 default on a
        /// 1920 by 1080 desktop it sets Left to 640 and Top to 300.
        /// </summary>
        public void Prepare()
        {
            Microsoft.SmallBasic.Library.GraphicsWindow.Hide();
            Microsoft.SmallBasic.Library.GraphicsWindow.Title = (Microsoft.SmallBasic.Library.Primitive)"Трансформации фигур";
            Microsoft.SmallBasic.Library.GraphicsWindow.Width = (Microsoft.SmallBasic.Library.Primitive)GWWIDTH;
            Microsoft.SmallBasic.Library.GraphicsWindow.Height = (Microsoft.SmallBasic.Library.Primitive)GWHEIGHT;
            Microsoft.SmallBasic.Library.GraphicsWindow.Show();
            Microsoft.SmallBasic.Library.GraphicsWindow.Left = (Microsoft.SmallBasic.Library.Desktop.Width - Microsoft.SmallBasic.Library.GraphicsWindow.Width) / (Microsoft.SmallBasic.Library.Primitive)2;
            Microsoft.SmallBasic.Library.GraphicsWindow.Top = (Microsoft.SmallBasic.Library.Desktop.Height - Microsoft.SmallBasic.Library.GraphicsWindow.Height) / (Microsoft.SmallBasic.Library.Primitive)2;
            Microsoft.SmallBasic.Library.GraphicsWindow.CanResize = (Microsoft.SmallBasic.Library.Primitive)false;
            Microsoft.SmallBasic.Library.GraphicsWindow.BackgroundColor = (Microsoft.SmallBasic.Library.Primitive)"Black";
            // Images are resolved against the process's current working directory, not the
            // executable's folder, so the png files must sit wherever the program is started from.
            string dir = (System.Environment.CurrentDirectory);
            img[0] = (string)Microsoft.SmallBasic.Library.ImageList.LoadImage((Microsoft.SmallBasic.Library.Primitive)(dir + "\\1.png"));
            img[1] = (string)Microsoft.SmallBasic.Library.ImageList.LoadImage((Microsoft.SmallBasic.Library.Primitive)(dir + "\\2.png"));
            img[2] = (string)Microsoft.SmallBasic.Library.ImageList.LoadImage((Microsoft.SmallBasic.Library.Primitive)(dir + "\\3.png"));
            img[3] = (string)Microsoft.SmallBasic.Library.ImageList.LoadImage((Microsoft.SmallBasic.Library.Primitive)(dir + "\\4.png"));
            img[4] = (string)Microsoft.SmallBasic.Library.ImageList.LoadImage((Microsoft.SmallBasic.Library.Primitive)(dir + "\\5.png"));
            img[5] = (string)Microsoft.SmallBasic.Library.ImageList.LoadImage((Microsoft.SmallBasic.Library.Primitive)(dir + "\\6.png"));
            // CreateGUI runs last so that both event handlers are attached only after img has been
            // loaded.
            CreateGUI();
        }
        /// <summary>
        /// Places six 80 by 30 buttons in one column at x = width - 80 = 560, flush with the right
        /// edge. Each button's y is 10 + 40 * idx: 10, 50, 90, 130, 170 and 210, which leaves a
        /// 10-pixel gap between buttons.
        /// </summary>
        internal void CreateGUI()
        {
            int top = 10;
            int step = 40;
            int left = width - 80;
            int idx = 0;
            int buttonCount = 6;
            // A fresh array filled with empty strings replaces btn, so calling this method again
            // discards earlier button names.
            string[] buttons = new string[buttonCount];
            int k = 0;
            while (true)
            {
                if (k >= buttonCount)
                {
                    break;
                }

                buttons[k] = "";
                k++;
            }

            btn = buttons;
            btn[idx] = (string)Microsoft.SmallBasic.Library.Controls.AddButton((Microsoft.SmallBasic.Library.Primitive)"Эллипс", (Microsoft.SmallBasic.Library.Primitive)left, (Microsoft.SmallBasic.Library.Primitive)(top + step * idx));
            Microsoft.SmallBasic.Library.Controls.SetSize((Microsoft.SmallBasic.Library.Primitive)btn[idx], (Microsoft.SmallBasic.Library.Primitive)80, (Microsoft.SmallBasic.Library.Primitive)30);
            idx++;
            btn[idx] = (string)Microsoft.SmallBasic.Library.Controls.AddButton((Microsoft.SmallBasic.Library.Primitive)"Отрезок", (Microsoft.SmallBasic.Library.Primitive)left, (Microsoft.SmallBasic.Library.Primitive)(top + step * idx));
            Microsoft.SmallBasic.Library.Controls.SetSize((Microsoft.SmallBasic.Library.Primitive)btn[idx], (Microsoft.SmallBasic.Library.Primitive)80, (Microsoft.SmallBasic.Library.Primitive)30);
            idx++;
            btn[idx] = (string)Microsoft.SmallBasic.Library.Controls.AddButton((Microsoft.SmallBasic.Library.Primitive)"Прямоуг.", (Microsoft.SmallBasic.Library.Primitive)left, (Microsoft.SmallBasic.Library.Primitive)(top + step * idx));
            Microsoft.SmallBasic.Library.Controls.SetSize((Microsoft.SmallBasic.Library.Primitive)btn[idx], (Microsoft.SmallBasic.Library.Primitive)80, (Microsoft.SmallBasic.Library.Primitive)30);
            idx++;
            btn[idx] = (string)Microsoft.SmallBasic.Library.Controls.AddButton((Microsoft.SmallBasic.Library.Primitive)"Треугольн.", (Microsoft.SmallBasic.Library.Primitive)left, (Microsoft.SmallBasic.Library.Primitive)(top + step * idx));
            Microsoft.SmallBasic.Library.Controls.SetSize((Microsoft.SmallBasic.Library.Primitive)btn[idx], (Microsoft.SmallBasic.Library.Primitive)80, (Microsoft.SmallBasic.Library.Primitive)30);
            idx++;
            btn[idx] = (string)Microsoft.SmallBasic.Library.Controls.AddButton((Microsoft.SmallBasic.Library.Primitive)"Текст", (Microsoft.SmallBasic.Library.Primitive)left, (Microsoft.SmallBasic.Library.Primitive)(top + step * idx));
            Microsoft.SmallBasic.Library.Controls.SetSize((Microsoft.SmallBasic.Library.Primitive)btn[idx], (Microsoft.SmallBasic.Library.Primitive)80, (Microsoft.SmallBasic.Library.Primitive)30);
            idx++;
            btn[idx] = (string)Microsoft.SmallBasic.Library.Controls.AddButton((Microsoft.SmallBasic.Library.Primitive)"Картинка", (Microsoft.SmallBasic.Library.Primitive)left, (Microsoft.SmallBasic.Library.Primitive)(top + step * idx));
            Microsoft.SmallBasic.Library.Controls.SetSize((Microsoft.SmallBasic.Library.Primitive)btn[idx], (Microsoft.SmallBasic.Library.Primitive)80, (Microsoft.SmallBasic.Library.Primitive)30);
            // One handler serves all six buttons; OnClick works out which one was pressed from
            // LastClickedButton.
            Microsoft.SmallBasic.Library.Controls.ButtonClicked += new Microsoft.SmallBasic.Library.SmallBasicCallback(OnClick);
            // Small Basic timer intervals are in milliseconds, so OnTick fires about every 100 ms.
            // The value is taken from the shape capacity constant, so changing N_SHAPES also
            // changes the tick rate.
            Microsoft.SmallBasic.Library.Timer.Interval = (Microsoft.SmallBasic.Library.Primitive)N_SHAPES;
            Microsoft.SmallBasic.Library.Timer.Tick += new Microsoft.SmallBasic.Library.SmallBasicCallback(OnTick);
        }
        /// <summary>
        /// Guarded by nShapes &lt; 99, so nShapes reaches at most 99 and name[nShapes] stays inside
        /// the 100-slot array. For example, at nShapes 98 a click raises it to 99 and fills
        /// name[99]; the next click finds 99 not below 99 and does nothing.
        /// </summary>
        internal void OnClick()
        {
            if (nShapes < N_SHAPES - 1)
            {
                // Incremented before dispatch because every Add method writes to name[nShapes],
                // which must point at the new slot.
                nShapes++;
                string clicked = ((Microsoft.SmallBasic.Library.Controls.LastClickedButton.ToString()));
                // The else-if order maps btn[0] to btn[5] onto ellipse, line, rectangle, triangle,
                // text and image, matching the order in which CreateGUI created the buttons.
                if (clicked == btn[0])
                {
                    AddEllipse();
                }
                else
                    if (clicked == btn[1])
                {
                    AddLine();
                }
                else
                    if (clicked == btn[2])
                {
                    AddRectangle();
                }
                else
                    if (clicked == btn[3])
                {
                    AddTriangle();
                }
                else
                    if (clicked == btn[4])
                {
                    AddText();
                }
                else
                    if (clicked == btn[5])
                {
                    AddImage();
                }
            }
        }
        /// <summary>
        /// For every entry in name, including the unfilled empty slots, draws an opacity and
        /// applies it with a one-in-ten chance. On average about a tenth of the shapes change
        /// opacity on each 100 ms tick, which produces the flicker.
        /// </summary>
        internal void OnTick()
        {
            string shape = "";
            System.Collections.Generic.IEnumerator<string> it = ((System.Collections.Generic.IEnumerable<string>)name).GetEnumerator();
            int opacity;
            try
            {
                while (it.MoveNext())
                {
                    {
                        shape = (it.Current);
                        // A bound of 101 fits Small Basic's 0 to 100 opacity scale. The value is
                        // drawn on every pass even when the one-in-ten test below skips the call.
                        opacity = (PABCSystem.PABCSystem.Random(101));
                        if (PABCSystem.PABCSystem.Random(10) == 0)
                            Microsoft.SmallBasic.Library.Shapes.SetOpacity((Microsoft.SmallBasic.Library.Primitive)shape, (Microsoft.SmallBasic.Library.Primitive)opacity);
                    }
                }
            }
            finally
            {
                it = null;
            }
        }
        /// <summary>
        /// Small Basic shapes take their fill and outline from the window's current BrushColor,
        /// PenColor and PenWidth at the moment they are added. That is why all three are set before
        /// AddEllipse and not afterwards.
        /// </summary>
        internal void AddEllipse()
        {
            int w = (PABCSystem.PABCSystem.Random(40, 160));
            int h = (PABCSystem.PABCSystem.Random(40, 160));
            Microsoft.SmallBasic.Library.Primitive brush = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = brush;
            Microsoft.SmallBasic.Library.Primitive pen = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.PenColor = pen;
            Microsoft.SmallBasic.Library.GraphicsWindow.PenWidth = (Microsoft.SmallBasic.Library.Primitive)2;
            name[nShapes] = (string)Microsoft.SmallBasic.Library.Shapes.AddEllipse((Microsoft.SmallBasic.Library.Primitive)w, (Microsoft.SmallBasic.Library.Primitive)h);
            // Width and height are at most 160, so a corner limited to width - 160 and height -
            // 160 keeps a maximum-sized shape inside the 640 by 480 window.
            int x = (PABCSystem.PABCSystem.Random(width - 160));
            int y = (PABCSystem.PABCSystem.Random(height - 160));
            Microsoft.SmallBasic.Library.Shapes.Move((Microsoft.SmallBasic.Library.Primitive)name[nShapes], (Microsoft.SmallBasic.Library.Primitive)x, (Microsoft.SmallBasic.Library.Primitive)y);
        }
        /// <summary>
        /// Same steps as AddEllipse, with a rectangle in place of the ellipse; both share the 40 to
        /// 160 size range and the 160-pixel edge margin.
        /// </summary>
        internal void AddRectangle()
        {
            int w = (PABCSystem.PABCSystem.Random(40, 160));
            int h = (PABCSystem.PABCSystem.Random(40, 160));
            Microsoft.SmallBasic.Library.Primitive brush = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = brush;
            Microsoft.SmallBasic.Library.Primitive pen = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.PenColor = pen;
            Microsoft.SmallBasic.Library.GraphicsWindow.PenWidth = (Microsoft.SmallBasic.Library.Primitive)2;
            name[nShapes] = (string)Microsoft.SmallBasic.Library.Shapes.AddRectangle((Microsoft.SmallBasic.Library.Primitive)w, (Microsoft.SmallBasic.Library.Primitive)h);
            int x = (PABCSystem.PABCSystem.Random(width - 160));
            int y = (PABCSystem.PABCSystem.Random(height - 160));
            Microsoft.SmallBasic.Library.Shapes.Move((Microsoft.SmallBasic.Library.Primitive)name[nShapes], (Microsoft.SmallBasic.Library.Primitive)x, (Microsoft.SmallBasic.Library.Primitive)y);
        }
        /// <summary>
        /// Lines use only the pen, so no brush is set. PenWidth is random per line and stays in
        /// effect for any later shape that does not reset it.
        /// </summary>
        internal void AddLine()
        {
            Microsoft.SmallBasic.Library.Primitive pen = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.PenColor = pen;
            Microsoft.SmallBasic.Library.GraphicsWindow.PenWidth = (Microsoft.SmallBasic.Library.Primitive)PABCSystem.PABCSystem.Random(1, 8);
            // Each endpoint is drawn from the same range the other shapes use for their corner, so
            // the line is created already in place and needs no Move.
            int x1 = (PABCSystem.PABCSystem.Random(width - 160));
            int y1 = (PABCSystem.PABCSystem.Random(height - 160));
            int x2 = (PABCSystem.PABCSystem.Random(width - 160));
            int y2 = (PABCSystem.PABCSystem.Random(height - 160));
            name[nShapes] = (string)Microsoft.SmallBasic.Library.Shapes.AddLine((Microsoft.SmallBasic.Library.Primitive)x1, (Microsoft.SmallBasic.Library.Primitive)y1, (Microsoft.SmallBasic.Library.Primitive)x2, (Microsoft.SmallBasic.Library.Primitive)y2);
        }
        /// <summary>
        /// The three vertices are drawn independently, so a triangle can be very thin or
        /// degenerate. Its vertices are absolute, so no Move follows.
        /// </summary>
        internal void AddTriangle()
        {
            Microsoft.SmallBasic.Library.Primitive brush = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = brush;
            Microsoft.SmallBasic.Library.Primitive pen = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.PenColor = pen;
            Microsoft.SmallBasic.Library.GraphicsWindow.PenWidth = (Microsoft.SmallBasic.Library.Primitive)2;
            int x1 = (PABCSystem.PABCSystem.Random(width - 160));
            int y1 = (PABCSystem.PABCSystem.Random(height - 160));
            int x2 = (PABCSystem.PABCSystem.Random(width - 160));
            int y2 = (PABCSystem.PABCSystem.Random(height - 160));
            int x3 = (PABCSystem.PABCSystem.Random(width - 160));
            int y3 = (PABCSystem.PABCSystem.Random(height - 160));
            name[nShapes] = (string)Microsoft.SmallBasic.Library.Shapes.AddTriangle((Microsoft.SmallBasic.Library.Primitive)x1, (Microsoft.SmallBasic.Library.Primitive)y1, (Microsoft.SmallBasic.Library.Primitive)x2, (Microsoft.SmallBasic.Library.Primitive)y2, (Microsoft.SmallBasic.Library.Primitive)x3, (Microsoft.SmallBasic.Library.Primitive)y3);
        }
        /// <summary>
        /// Text shapes use the brush colour and the current font settings, so these are set before
        /// AddText. The font name, bold flag and size stay set on the window after this method
        /// returns.
        /// </summary>
        internal void AddText()
        {
            Microsoft.SmallBasic.Library.Primitive brush = (Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor());
            Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = brush;
            Microsoft.SmallBasic.Library.GraphicsWindow.FontName = (Microsoft.SmallBasic.Library.Primitive)"Arial";
            Microsoft.SmallBasic.Library.GraphicsWindow.FontBold = (Microsoft.SmallBasic.Library.Primitive)true;
            Microsoft.SmallBasic.Library.GraphicsWindow.FontSize = (Microsoft.SmallBasic.Library.Primitive)PABCSystem.PABCSystem.Random(12, 49);
            name[nShapes] = (string)Microsoft.SmallBasic.Library.Shapes.AddText((Microsoft.SmallBasic.Library.Primitive)"Text");
            // The placeholder text given to AddText is replaced straight away with text built from
            // the current nShapes.
            Microsoft.SmallBasic.Library.Shapes.SetText((Microsoft.SmallBasic.Library.Primitive)name[nShapes], (Microsoft.SmallBasic.Library.Primitive)PABCSystem.PABCSystem.au("", nShapes));
            // The x range is narrower here, 0 to 159, than the width - 160 range the other shapes
            // use.
            int x = (PABCSystem.PABCSystem.Random(160));
            int y = (PABCSystem.PABCSystem.Random(height - 160));
            Microsoft.SmallBasic.Library.Shapes.Move((Microsoft.SmallBasic.Library.Primitive)name[nShapes], (Microsoft.SmallBasic.Library.Primitive)x, (Microsoft.SmallBasic.Library.Primitive)y);
        }
        internal void AddImage()
        {
            // Picks one of the six names that Prepare loaded into img, so Prepare must have run
            // before any image button is clicked.
            int index = (PABCSystem.PABCSystem.Random(N_IMAGE));
            name[nShapes] = (string)Microsoft.SmallBasic.Library.Shapes.AddImage((Microsoft.SmallBasic.Library.Primitive)img[index]);
            int x = (PABCSystem.PABCSystem.Random(width - 160));
            // Images use a 60-pixel bottom margin instead of 160, so their y ranges up to about
            // 419 rather than 319.
            int y = (PABCSystem.PABCSystem.Random(height - 60));
            Microsoft.SmallBasic.Library.Shapes.Move((Microsoft.SmallBasic.Library.Primitive)name[nShapes], (Microsoft.SmallBasic.Library.Primitive)x, (Microsoft.SmallBasic.Library.Primitive)y);
        }
    }
}
