/*
 * Runs the hand-tracking form. The Start button launches a background worker that builds a
 * HandSkeleton and subscribes to its updates. Each update turns the depth frame into a bitmap,
 * draws the hand points, box and skeleton lines on it, and passes the bitmap to the UI thread
 * through ReportProgress. The snapshot flag is the only state shared between the button and the
 * update handler. When it is set and a hand is present, the frame's data goes into a Recorder,
 * which writes XML and two bitmaps on its own worker.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarvoTec.ImageAnalyzer;
using GarvoTecOpenNI;
using GarvoTecCore;
using DrataBex;
using System.Xml;
using System.IO;
using GarvoTecLogger;

namespace GarvoTec.Recorder
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Progress reports carry frame bitmaps back to the thread that called RunWorkerAsync,
        /// which here is the UI thread.
        /// </summary>
        BackgroundWorker skeletonWorker = new BackgroundWorker ();

        /// <summary>
        /// Set by the Take Snapshot button and cleared by the update handler, so one click records
        /// at most one frame.
        /// </summary>
        private bool snapshot;
        private int pruning;
        public frmMain ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Wires the worker once at load, so its handlers are attached before the Start button can
        /// call RunWorkerAsync.
        /// </summary>
        private void frmMain_Load (object sender, EventArgs e)
        {
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;

            skeletonWorker.WorkerReportsProgress = true;
            skeletonWorker.WorkerSupportsCancellation = true;
            skeletonWorker.ProgressChanged += new ProgressChangedEventHandler (skeletonWorker_ProgressChanged);
            skeletonWorker.DoWork += new DoWorkEventHandler (skeletonWorker_DoWork);
        }

        private void buttonStart_Click (object sender, EventArgs e)
        {
            // Disabling Start prevents a second RunWorkerAsync while the worker is busy, which
            // BackgroundWorker rejects with an exception; the pruning box is locked because its
            // value is only read here.
            this.buttonStart.Enabled = false;
            this.numericUpDownPruning.Enabled = false;

            pruning = Convert.ToInt32 (this.numericUpDownPruning.Value);

            skeletonWorker.RunWorkerAsync ();
        }

        /// <summary>
        /// Stops the tracker only if DoWork got far enough to create it; closing before Start
        /// leaves it null.
        /// </summary>
        private void frmMain_FormClosing (object sender, FormClosingEventArgs e)
        {
            if (handSkeleton != null) {
                handSkeleton.Stop ();
            }
        }

        HandSkeleton handSkeleton;
        private void skeletonWorker_DoWork (object sender, DoWorkEventArgs e)
        {
            // A failure while creating or starting the tracker is only logged with its message; no
            // frames arrive and the Start button stays disabled.
            try {
                handSkeleton = new HandSkeleton (pruningParameter: pruning, areaIgnoreParameter: 100);
                handSkeleton.SkeletonUpdate += new HandSkeleton.DelegateSkeletonUpdate (handSkeleton_SkeletonUpdate);
                handSkeleton.Start ();
            } catch (Exception ex) {
                Log.Write ("skeletonWorker_DoWork", ex.Message);
            }
        }

        void skeletonWorker_ProgressChanged (object sender, ProgressChangedEventArgs e)
        {
            // A report of 100 closes the form; any other value is expected to carry a Bitmap in
            // UserState, and a missing or non-bitmap state leaves the picture unchanged.
            if (e.ProgressPercentage == 100) {
                this.Close ();
            } else {
                Bitmap bmp = e.UserState as Bitmap;
                if (bmp != null) {
                    Image shown = this.pictureBox1.BackgroundImage;
                    this.pictureBox1.BackgroundImage = bmp;
                    if (shown != null) {
                        shown.Dispose ();
                    }
                }
            }
        }

        /// <summary>
        /// Runs for each tracker update; a frame without depth data is ignored entirely, so nothing
        /// is drawn or recorded for it.
        /// </summary>
        void handSkeleton_SkeletonUpdate (object sender, Frame rgb, Frame depth, Point3D[] handPoints, Skeleton3D skeleton, RectangleF handRectangle)
        {
            if (depth != null) {
                Bitmap bmpRgb = ImageHelper.Get2DImage (depth.GetData (), depth.GetWidth (), depth.GetHeight (), ImageTransferMode2D.None);

                Graphics g = Graphics.FromImage (bmpRgb);
                if (handPoints != null && handPoints.Length > 0) {
                    foreach (Point3D point in handPoints) {
                        // Draws a full circle of radius 5 centred on each point: a point at (100,
                        // 50) gets a 10 by 10 box starting at (95, 45).
                        g.DrawArc (Pens.Red, point.X - 5, point.Y - 5, 10, 10, 0.0f, 360.0f);
                    }
                }

                // An empty rectangle means there is no hand box, so nothing is drawn.
                if (handRectangle != RectangleF.Empty) {
                    g.DrawRectangle (Pens.Red, handRectangle.X, handRectangle.Y, handRectangle.Width, handRectangle.Height);
                }

                if (skeleton != null && skeleton.Lines != null) {
                    for (int i = 0; i < skeleton.Lines.Count; i++) {
                        g.DrawLine (Pens.Red, skeleton.Lines [i].Start.X, skeleton.Lines [i].Start.Y, skeleton.Lines [i].End.X, skeleton.Lines [i].End.Y);
                    }
                }

                g.Dispose ();

                // Progress 0 marks a frame rather than a close request, and the picture box shows
                // the bitmap stretched.
                skeletonWorker.ReportProgress (0, bmpRgb);

                //Record Hand Data
                if (snapshot && handPoints != null && handPoints.Length > 0) {
                    // Snapshots wait for a frame with at least one hand point; clearing the flag
                    // here limits the click to this frame, and only the first hand point is kept.
                    snapshot = false;
                    Recorder recorder = new Recorder (depth: depth, point3D: handPoints [0], handRectangle: handRectangle, skeleton: skeleton);

                    // Each snapshot gets its own worker, so writing XML and bitmaps does not hold
                    // up the drawing of later frames.
                    var asynchRecorder = new BackgroundWorker ();
                    asynchRecorder.DoWork += new DoWorkEventHandler (asynchRecorder_DoWork);
                    asynchRecorder.RunWorkerCompleted += new RunWorkerCompletedEventHandler (asynchRecorder_RunWorkerCompleted);
                    asynchRecorder.RunWorkerAsync (recorder);
                }
            }
        }

        private void buttonSnapshot_Click (object sender, EventArgs e)
        {
            snapshot = true;
        }

        void asynchRecorder_DoWork (object sender, DoWorkEventArgs e)
        { 
            Recorder recorder = e.Argument as Recorder;
            if (recorder != null) {
                recorder.RecordHandData ();
            }
        }

        /// <summary>
        /// A snapshot that could not be written is logged with its message.
        /// </summary>
        void asynchRecorder_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null) {
                Log.Write ("RecordHandData", e.Error.Message);
            }
        }
    }

    /// <summary>
    /// Keeps the depth frame, first hand point, rectangle and skeleton handed over for one
    /// snapshot, and writes them to disk in RecordHandData.
    /// </summary>
    class Recorder
    {
        private Frame depth;
        private Point3D point3D;
        private RectangleF handRectangle;
        private Skeleton3D skeleton;

        public Recorder (Frame depth, Point3D point3D, RectangleF handRectangle, Skeleton3D skeleton)
        {
            this.depth = depth;
            this.point3D = point3D;
            this.handRectangle = handRectangle;
            this.skeleton = skeleton;
        }

        /// <summary>
        /// Builds an XML document under a HandData root, then creates a folder and saves the XML
        /// and two bitmaps there; file and folder errors are not caught here.
        /// </summary>
        internal void RecordHandData ()
        {
            XmlDocument doc = new XmlDocument ();
            doc.AppendChild (doc.CreateXmlDeclaration ("1.0", "utf-8", "yes"));
            doc.AppendChild (doc.CreateNode (XmlNodeType.Element, "HandData", ""));

            //1.Add Hand Depth Image
            XmlElement depthImageWithBackground = doc.CreateElement ("HandDepthImageWithBackground");
            XmlElement depthImageWithoutBackground = doc.CreateElement ("HandDepthImageWithoutBackground");

            DepthImage depthImage = new DepthImage (depth.GetWidth (), depth.GetHeight (), 10000, depth.GetData ());
            // Both the hand region with background and the background-free hand image come from
            // this extractor, built around the recorded hand point.
            HandImageExtractor imageExtractor = new HandImageExtractor (pImage: depthImage, pHandPoint: point3D, pMaxDepth: 10000);

            DepthImage handImageRegion = imageExtractor.GetHandImageRegion ();
            DepthImage extractedHandImage = imageExtractor.GetExtractedHandImage ();
            for (int i = 0; i < handImageRegion.ImageData.Count; i++) {
                // Each depth value becomes its own element named by index, Pixel_0, Pixel_1 and so
                // on, with the value in a Data attribute; both pixel lists use this naming.
                XmlElement dataElement = doc.CreateElement ("Pixel_" + i.ToString ());
                dataElement.SetAttribute ("Data", Convert.ToString (handImageRegion.ImageData [i]));
                depthImageWithBackground.AppendChild (dataElement);
            }
            for (int i = 0; i < extractedHandImage.ImageData.Count; i++) {
                XmlElement dataElement = doc.CreateElement ("Pixel_" + i.ToString ());
                dataElement.SetAttribute ("Data", Convert.ToString (extractedHandImage.ImageData [i]));
                depthImageWithoutBackground.AppendChild (dataElement);
            }

            //2.Add Hand Point
            XmlElement handPointElement = doc.CreateElement ("HandPoint");
            // Without a point, HandPoint is written with no attributes; numbers here and below are
            // formatted in the current culture.
            if (point3D != null) {
                handPointElement.SetAttribute ("X", Convert.ToString (point3D.X));
                handPointElement.SetAttribute ("Y", Convert.ToString (point3D.Y));
                handPointElement.SetAttribute ("Z", Convert.ToString (point3D.Z));
            }
            // The rectangle is always written; an empty one gives zeros for all four values.
            XmlElement handRectangleElement = doc.CreateElement ("Handrectangle");
            handRectangleElement.SetAttribute ("X", Convert.ToString (handRectangle.X));
            handRectangleElement.SetAttribute ("Y", Convert.ToString (handRectangle.Y));
            handRectangleElement.SetAttribute ("Width", Convert.ToString (handRectangle.Width));
            handRectangleElement.SetAttribute ("Height", Convert.ToString (handRectangle.Height));

            //3.Add Skeleton lines to recording data
            XmlElement skeletonElement = doc.CreateElement ("Skeleton");
            if (skeleton != null && skeleton.Lines != null) {
                foreach (Line3D line in skeleton.Lines) {
                    XmlElement lineElement = doc.CreateElement ("Line");
                    lineElement.SetAttribute ("StartX", line.Start.X.ToString ());
                    lineElement.SetAttribute ("StartY", line.Start.Y.ToString ());
                    lineElement.SetAttribute ("StartZ", line.Start.Z.ToString ());

                    lineElement.SetAttribute ("EndX", line.End.X.ToString ());
                    lineElement.SetAttribute ("EndY", line.End.Y.ToString ());
                    lineElement.SetAttribute ("EndZ", line.End.Z.ToString ());

                    skeletonElement.AppendChild (lineElement);
                }
            }


            //Append all elements
            doc.DocumentElement.AppendChild (handPointElement);
            // These appends, following HandPoint, set the document order: rectangle, skeleton,
            // pixels without background, then pixels with background.
            doc.DocumentElement.AppendChild (handRectangleElement);
            doc.DocumentElement.AppendChild (skeletonElement);
            doc.DocumentElement.AppendChild (depthImageWithoutBackground);
            doc.DocumentElement.AppendChild (depthImageWithBackground);

            //Recording Hand data
            DirectoryInfo dir = Directory.CreateDirectory (Properties.Settings.Default.Location + DateTime.Now.Date.ToString ("yyyy-M-dd") + Path.DirectorySeparatorChar + DateTime.Now.Ticks);
            // The folder path joins Location, the date with an unpadded month, and the current
            // tick count, so each snapshot gets a new subfolder; Location must end with a
            // separator. Names are joined with Path.DirectorySeparatorChar, which is '\' on Windows.
            doc.Save (dir.FullName + Path.DirectorySeparatorChar + "HandData.xml");

            // The region with background is saved in colour via None (short to RGB), and
            // the background-free hand in Monochrome mode.
            Bitmap depthImageBmp = handImageRegion.Get2DImage (ImageTransferMode2D.None);
            depthImageBmp.Save (dir.FullName + Path.DirectorySeparatorChar + "HandImageWithBackground.bmp");
            depthImageBmp.Dispose ();

            depthImageBmp = extractedHandImage.Get2DImage (ImageTransferMode2D.Monochrome);
            depthImageBmp.Save (dir.FullName + Path.DirectorySeparatorChar + "HandImageWithoutBackground.bmp");
            depthImageBmp.Dispose ();
        }

    }
}
