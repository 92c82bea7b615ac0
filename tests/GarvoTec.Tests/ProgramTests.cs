/*
 * Runs the Recorder and SkeletonAnalyzer forms end to end on a UI thread, clicking their buttons
 * and reading their controls by name. Recordings, a class fixture shared by every ProgramTests
 * test, puts one frame in a temporary folder, takes two snapshots with the Recorder and lists
 * their folders; the analyzer tests load those folders, and Dispose deletes them. The log test
 * points the Recorder at a location it cannot create and counts the lines Log.Write adds for it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace GarvoTec.Tests
{
    //Recordings of the low hand (frame_002: its box reaches row 460), taken with the Recorder's buttons.
    public class Recordings : IDisposable
    {
        /// <summary>
        /// A new folder for each run under the temp path; frames, records and the numbered folders
        /// all go below it.
        /// </summary>
        public readonly string Location = Path.Combine(Path.GetTempPath(), "garvotec-" + Guid.NewGuid().ToString("N"));
        public string[] Folders;
        public bool FrameShown;
        public bool ShownFrameReleased;

        public Recordings()
        {
            string frames = Path.Combine(Location, "frames");
            Directory.CreateDirectory(frames);
            // A single frame, so every frame played and both snapshots show the same hand.
            File.Copy(Path.Combine(TestSupport.SampleFrames, "frame_002.pgm"), Path.Combine(frames, "frame_002.pgm"));
            Environment.SetEnvironmentVariable("GARVOTEC_SENSOR_FRAMES", frames);
            Recorder.Properties.Settings.Default["Location"] = Path.Combine(Location, "records") + Path.DirectorySeparatorChar;

            TestSupport.OnUiThread(() =>
            {
                Recorder.frmMain form = new Recorder.frmMain();
                form.Show();
                PictureBox picture = TestSupport.Find<PictureBox>(form, "pictureBox1");
                TestSupport.Find<Button>(form, "buttonStart").PerformClick();
                // The red search window, columns 310 to 529 and rows 250 to 469, covers the hand
                // box, whose rows run from 260 to 460.
                TestSupport.WaitFor(() => picture.BackgroundImage != null);
                Bitmap shown = (Bitmap)picture.BackgroundImage;
                //Drawings are pure red; the depth picture's red byte is the high byte of a depth under 2600 mm.
                FrameShown = shown.Width == 640 && Enumerable.Range(0, 220 * 220).Any(i => shown.GetPixel(310 + i % 220, 250 + i / 220).ToArgb() == Color.Red.ToArgb());
                //The next frame releases the one it replaces: a disposed bitmap has no size.
                TestSupport.WaitFor(() => picture.BackgroundImage != shown);
                ShownFrameReleased = Record.Exception(() => shown.Width) is ArgumentException;

                // Each click is awaited by its HandImageWithoutBackground.bmp count, 1 and then 2,
                // before the next one.
                for (int count = 1; count <= 2; count++)
                {
                    TestSupport.Find<Button>(form, "buttonSnapshot").PerformClick();
                    TestSupport.WaitFor(() => Directory.GetFiles(Location, "HandImageWithoutBackground.bmp", SearchOption.AllDirectories).Length == count);
                    Thread.Sleep(500);
                }
                form.Close();
            });
            // records holds one folder; the snapshot folders inside it are sorted by name.
            Folders = Directory.GetDirectories(Directory.GetDirectories(Path.Combine(Location, "records"))[0]).OrderBy(f => f).ToArray();
        }

        public void Dispose()
        {
            Directory.Delete(Location, true);
        }
    }

    public class ProgramTests : IClassFixture<Recordings>
    {
        Recordings recordings;

        public ProgramTests(Recordings recordings)
        {
            this.recordings = recordings;
        }

        [Fact]
        public void RecorderShowsTheFrameWithItsDrawings()
        {
            Assert.True(recordings.FrameShown);
            Assert.True(recordings.ShownFrameReleased);
        }

        [Fact]
        public void RecorderLogsASnapshotThatCannotBeWritten()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarvoTec.log");
            // Log.Write puts the source between tabs, so this counts the lines whose source is
            // RecordHandData.
            Func<int> logged = () => File.Exists(log) ? File.ReadAllLines(log).Count(line => line.Contains("\tRecordHandData\t")) : 0;
            int before = logged();
            //A Location under a file names a folder that cannot be made.
            Recorder.Properties.Settings.Default["Location"] = Path.Combine(TestSupport.SampleFrames, "frame_001.pgm") + Path.DirectorySeparatorChar;
            Environment.SetEnvironmentVariable("GARVOTEC_SENSOR_FRAMES", TestSupport.SampleFrames);

            TestSupport.OnUiThread(() =>
            {
                Recorder.frmMain form = new Recorder.frmMain();
                form.Show();
                TestSupport.Find<Button>(form, "buttonStart").PerformClick();
                TestSupport.Find<Button>(form, "buttonSnapshot").PerformClick();
                TestSupport.WaitFor(() => logged() > before);
                form.Close();
            });
        }

        [Fact]
        public void SnapshotWritesTheHandDataAndBothBitmaps()
        {
            string folder = recordings.Folders[0];
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(folder, "HandData.xml"));
            XmlElement root = doc.DocumentElement;

            // Box Y is 260; with the 200 by 200 image checked below, its bottom reaches row 460.
            Assert.Equal("420", root.SelectSingleNode("HandPoint").Attributes["X"].Value);
            Assert.Equal("260", root.SelectSingleNode("Handrectangle").Attributes["Y"].Value);
            Assert.NotEmpty(root.SelectNodes("Skeleton/Line"));
            Assert.All(root.SelectNodes("Skeleton/Line").Cast<XmlElement>(), line => Assert.InRange(float.Parse(line.GetAttribute("StartZ")), 700, 900));
            // The image without background holds 201 by 201 values and the one with background 200
            // by 200, matching the analyzer's 201 and 200 pixel widths.
            Assert.Equal(201 * 201, root.SelectSingleNode("HandDepthImageWithoutBackground").ChildNodes.Count);
            Assert.Equal(200 * 200, root.SelectSingleNode("HandDepthImageWithBackground").ChildNodes.Count);
            using (Bitmap withBackground = new Bitmap(Path.Combine(folder, "HandImageWithBackground.bmp")))
            {
                //The wall at 2560 mm has 0x0A in its red and 0x00 in its green byte.
                Assert.Equal(Color.FromArgb(0x0A, 0x00, 0).ToArgb(), withBackground.GetPixel(0, 0).ToArgb());
                // The 2560 mm wall is 0x0A00, split into red and green bytes; the hand at the
                // centre is drawn in a colour other than black.
                Assert.NotEqual(Color.Black.ToArgb(), withBackground.GetPixel(100, 100).ToArgb());
            }
            Assert.True(File.Exists(Path.Combine(folder, "HandImageWithoutBackground.bmp")));
        }

        [Fact]
        public void AnalyzerLoadsARecordingAndDrawsItsSkeleton()
        {
            TestSupport.OnUiThread(() =>
            {
                SkeletonAnalyzer.frmMain form = new SkeletonAnalyzer.frmMain();
                form.Show();
                TestSupport.Find<TextBox>(form, "textBoxFolderLocation").Text = recordings.Folders[0];
                TestSupport.Find<Button>(form, "buttonLoad").PerformClick();

                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(recordings.Folders[0], "HandData.xml"));
                // The label must show the number of Skeleton/Line elements in the loaded
                // HandData.xml.
                Assert.Equal(doc.SelectNodes("HandData/Skeleton/Line").Count.ToString(), TestSupport.Find<Label>(form, "labelSkeletonLinesCount").Text);
                Assert.Equal(200, TestSupport.Find<PictureBox>(form, "pictureBoxWithBackground").Image.Width);
                Assert.Equal(201, TestSupport.Find<PictureBox>(form, "pictureBoxWithoutBackground").Image.Width);

                // Option 2 is chosen before drawing; the test then needs only some pure red pixel
                // in the 200-wide result.
                TestSupport.Find<ComboBox>(form, "comboBox1").SelectedIndex = 2;
                TestSupport.Find<Button>(form, "buttonDrawSkeleton").PerformClick();
                Bitmap drawn = (Bitmap)TestSupport.Find<PictureBox>(form, "pictureBoxSkeleton").Image;
                Assert.Equal(200, drawn.Width);
                Assert.Contains(Enumerable.Range(0, 200 * 200), i => drawn.GetPixel(i % 200, i / 200).ToArgb() == Color.Red.ToArgb());
                form.Close();
            });
        }

        [Fact]
        public void AnalyzerLoadNextStepsToTheSiblingAndWraps()
        {
            TestSupport.OnUiThread(() =>
            {
                SkeletonAnalyzer.frmMain form = new SkeletonAnalyzer.frmMain();
                form.Show();
                TextBox folder = TestSupport.Find<TextBox>(form, "textBoxFolderLocation");
                folder.Text = recordings.Folders[0];

                // With two snapshot folders, Load next goes from the first to the second and then
                // wraps back to the first.
                TestSupport.Find<Button>(form, "buttonLoadNext").PerformClick();
                Assert.Equal(recordings.Folders[1], folder.Text);
                TestSupport.Find<Button>(form, "buttonLoadNext").PerformClick();
                Assert.Equal(recordings.Folders[0], folder.Text);

                //Numbered folders: "1" is part of the name "10" that follows it.
                foreach (string name in new[] { "1", "10", "2" })
                {
                    // Siblings are ordered by name, not by number, so 10 comes between 1 and 2.
                    Directory.CreateDirectory(Path.Combine(recordings.Location, "numbered", name));
                }
                folder.Text = Path.Combine(recordings.Location, "numbered", "1");
                TestSupport.Find<Button>(form, "buttonLoadNext").PerformClick();
                Assert.Equal(Path.Combine(recordings.Location, "numbered", "10"), folder.Text);
                form.Close();
            });
        }
    }
}
