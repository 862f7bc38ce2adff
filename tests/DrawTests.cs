/*
 * Drives the real Draw through its window. A shared fixture calls Prepare once and takes the
 * single open form, and tests reach that form through Invoke on its UI thread. Clicks are made
 * with PerformClick, and their effect is measured by rendering the whole form before and after and
 * taking the bounding box of the pixels that differ. Tests read and set Draw's nShapes, name and
 * img fields directly. The shapes they add stay in the window for later tests.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DrawUnit.Tests
{
    // Started as Main starts it: the real Draw, Prepare(), one window for the whole run.
    public sealed class Started : IDisposable
    {
        internal readonly Draw draw = new Draw();
        internal readonly Form form;
        public Started()
        {
            // With the working directory set to the folder holding the test binaries, relative
            // paths opened during Prepare resolve there and not wherever the runner started.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            draw.Prepare();
            form = Application.OpenForms.Cast<Form>().Single();
        }
        internal T OnUI<T>(Func<T> f)
        {
            return (T)form.Invoke(f);
        }
        internal Bitmap Render()
        {
            // The bitmap covers the whole form, border and title bar included, so areas from
            // Changed are in window coordinates, not client ones.
            Bitmap bitmap = new Bitmap(form.Width, form.Height);
            form.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            return bitmap;
        }
        // The area of the window whose pixels differ between two renderings (empty when none).
        internal static Rectangle Changed(Bitmap before, Bitmap after)
        {
            // Each differing pixel widens the box: pixels at (3, 4) and then (10, 2) give
            // Rectangle(3, 4, 1, 1) united with Rectangle(10, 2, 1, 1), which is Rectangle(3, 2,
            // 8, 3).
            Rectangle area = Rectangle.Empty;
            for (int y = 0; y < before.Height; y++)
                for (int x = 0; x < before.Width; x++)
                    if (before.GetPixel(x, y) != after.GetPixel(x, y))
                        area = area.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(area, new Rectangle(x, y, 1, 1));
            return area;
        }
        // A real click on the button, and what it changed in the window; no timer tick comes between.
        internal Rectangle Click(string caption)
        {
            // Both renders and the click run inside one Invoke, which holds the UI thread where
            // Windows Forms timer ticks run, so none can interleave; PerformClick raises Click
            // before returning.
            return OnUI(() =>
            {
                Bitmap before = Render();
                form.Controls.OfType<Button>().Single(b => b.Text == caption).PerformClick();
                return Changed(before, Render());
            });
        }
        public void Dispose()
        {
            form.Invoke(new Action(form.Close));
        }
    }

    public class DrawTests : IClassFixture<Started>
    {
        private readonly Started started;
        private readonly Draw draw;
        public DrawTests(Started started)
        {
            this.started = started;
            draw = started.draw;
        }

        [Fact]
        public void StartOpensTheFixedBlackWindowWithSixButtonsAndPictures()
        {
            Form form = started.form;
            started.OnUI(() =>
            {
                Assert.Equal("Трансформации фигур", form.Text);
                Assert.Equal(new Size(640, 480), form.ClientSize);
                Assert.NotEqual(FormBorderStyle.Sizable, form.FormBorderStyle);
                Assert.Equal(Color.Black.ToArgb(), form.BackColor.ToArgb());
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                Assert.Equal(new Point((screen.Width - 640) / 2, (screen.Height - 480) / 2), form.Location);
                string[] captions = { "Эллипс", "Отрезок", "Прямоуг.", "Треугольн.", "Текст", "Картинка" };
                Button[] buttons = form.Controls.OfType<Button>().OrderBy(b => b.Top).ToArray();
                Assert.Equal(captions, buttons.Select(b => b.Text));
                // The buttons form one column 40 pixels apart: the fourth, i = 3, must have bounds
                // Rectangle(560, 130, 80, 30).
                Assert.Equal(captions.Select((c, i) => new Rectangle(560, 10 + 40 * i, 80, 30)), buttons.Select(b => b.Bounds));
                return 0;
            });
            Assert.Equal(6, draw.img.Where(i => i != "").Distinct().Count());
        }

        [Theory]
        [InlineData("Эллипс", "Ellipse", 480, 320, 164)]
        [InlineData("Отрезок", "Line", 488, 328, 488)]
        [InlineData("Прямоуг.", "Rectangle", 480, 320, 164)]
        [InlineData("Треугольн.", "Triangle", 490, 330, 500)]
        [InlineData("Текст", "Text", 175, 330, 100)]
        [InlineData("Картинка", "Image", 480, 420, 60)]
        public void EachButtonAddsItsShapeAtARandomPlace(string caption, string kind, int right, int bottom, int size)
        {
            // The newest shape's name is read at index nShapes, so name is filled from index 1
            // upward.
            int before = draw.nShapes;
            Rectangle changed = started.Click(caption);
            Assert.Equal(before + 1, draw.nShapes);
            Assert.StartsWith(kind, draw.name[draw.nShapes]);
            Assert.False(changed.IsEmpty, "nothing was drawn");
            // These limits bound where the change may begin and how far it reaches: for Ellipse,
            // it must start no further than (480, 320) in window coordinates and span at most 164
            // pixels in its longer direction.
            Assert.InRange(changed.Left, 0, right);
            Assert.InRange(changed.Top, 0, bottom);
            Assert.InRange(Math.Max(changed.Width, changed.Height), 1, size);
        }

        [Fact]
        public void TimerGivesShapesRandomOpacityAndPassesOverUnusedNames()
        {
            for (int i = 0; i < 3; i++)
                started.Click("Прямоуг.");
            // After three rectangles, at least one slot of name is still empty, and OnTick must
            // pass over it without throwing.
            Assert.Contains("", draw.name);
            Assert.Null(started.OnUI(() => Record.Exception(() => draw.OnTick())));
            Bitmap first = started.OnUI(started.Render);
            Rectangle changed = Rectangle.Empty;
            // Polls for up to 50 × 100 ms, five seconds in all, while the running timer changes
            // some shape's opacity on screen.
            for (int wait = 0; wait < 50 && changed.IsEmpty; wait++)
            {
                Thread.Sleep(100);
                changed = Started.Changed(first, started.OnUI(started.Render));
            }
            Assert.False(changed.IsEmpty, "no shape changed its opacity");
        }

        [Fact]
        public void ClickAddsNothingOnceNinetyNineShapesStand()
        {
            int before = draw.nShapes;
            try
            {
                // From N_SHAPES − 2, the first click raises the count to N_SHAPES − 1 and draws;
                // the second must neither draw, count, nor overwrite the last name.
                draw.nShapes = Draw.N_SHAPES - 2;
                Assert.False(started.Click("Эллипс").IsEmpty);
                string last = draw.name[Draw.N_SHAPES - 1];
                Assert.Equal(Draw.N_SHAPES - 1, draw.nShapes);
                Assert.True(started.Click("Прямоуг.").IsEmpty);
                Assert.Equal(Draw.N_SHAPES - 1, draw.nShapes);
                Assert.Equal(last, draw.name[Draw.N_SHAPES - 1]);
            }
            finally
            {
                // The fixture is shared, so the real count is restored for later tests; the
                // ellipse already drawn stays in the window.
                draw.nShapes = before;
            }
        }
    }
}
