/*
 * Loads one hand sample from a chosen folder and shows it in three picture boxes: an XML file
 * gives skeleton line segments, a hand rectangle and a hand point, and two bitmaps give the hand
 * with and without background. LoadHandData fills the shared fields and then calls DrawSkeleton,
 * which reads them and draws every skeleton line in red onto a new bitmap. The combo box choice
 * picks what the lines are drawn on. Load Next moves to the next sibling folder in ordinal name
 * order, wrapping from the last to the first, and loads it the same way.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Image = System.Drawing.Image;
using System.Drawing.Imaging;


namespace GarvoTec.SkeletonAnalyzer
{
    public partial class frmMain : Form
    {
        #region Global Variables
        /// <summary>
        /// These fields are the same Image objects shown in the first two picture boxes, so they
        /// are disposed when a later load replaces those boxes' images.
        /// </summary>
        Image handImage = null;
        Image handWithBackImage = null;

        /// <summary>
        /// handData stays null until an XML file has loaded, and DrawSkeleton does nothing while it
        /// is null.
        /// </summary>
        XmlDocument handData = null;
        XmlNode handSkeleton = null;
        XmlNodeList handSkeletonLines = null;

        /// <summary>
        /// Both values are read from the XML; handRectangle's X and Y are subtracted from every
        /// line coordinate when drawing.
        /// </summary>
        PointF handPoint = Point.Empty;
        Rectangle handRectangle = Rectangle.Empty;
        #endregion

        public frmMain()
        {
            InitializeComponent();
        }

        #region Public Functions
        private void buttonSelectFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folder = new FolderBrowserDialog();
            if (folder.ShowDialog() == DialogResult.OK)
            {
                textBoxFolderLocation.Text = folder.SelectedPath;
            }
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            LoadHandData();
        }

        private void buttonDrawSkeleton_Click(object sender, EventArgs e)
        {
           
            DrawSkeleton();
        }

        #endregion 

        #region Private Functions

        private void LoadHandData()
        {
            if (!string.IsNullOrEmpty(textBoxFolderLocation.Text))
            {
                try
                {
                    string[] allFilesInDirectory =
                        System.IO.Directory.GetFiles(textBoxFolderLocation.Text);
                    foreach (string file in allFilesInDirectory)
                    {
                        // Matching uses Contains on the full path, so a folder name holding one of
                        // these strings also matches; if several files match, the last one in
                        // GetFiles order wins.
                        if (file.Contains("HandData.xml"))
                        {
                            handData = new XmlDocument();
                            handData.Load(file);
                            // A missing element gives a null node and throws here; the catch below
                            // reports it in a message box.
                            handSkeleton = handData.DocumentElement.SelectSingleNode("Skeleton");
                            handSkeletonLines = handSkeleton.SelectNodes("Line");
                            handPoint = new PointF(
                                (float)Convert.ToDouble(handData.DocumentElement.SelectSingleNode("HandPoint").Attributes[0].Value),
                                (float)Convert.ToDouble(handData.DocumentElement.SelectSingleNode("HandPoint").Attributes[1].Value));
                            handRectangle = new Rectangle(
                                Convert.ToInt32(handData.DocumentElement.SelectSingleNode("Handrectangle").Attributes["X"].Value),
                                Convert.ToInt32(handData.DocumentElement.SelectSingleNode("Handrectangle").Attributes["Y"].Value),
                                Convert.ToInt32(handData.DocumentElement.SelectSingleNode("Handrectangle").Attributes["Width"].Value),
                                Convert.ToInt32(handData.DocumentElement.SelectSingleNode("Handrectangle").Attributes["Height"].Value));
                            labelSkeletonLinesCount.Text = handSkeletonLines.Count.ToString();
                        }
                        else if (file.Contains("HandImageWithBackground.bmp"))
	                    {
		                    // Image.FromFile keeps the file open until the image is disposed. The
		                    // old image is disposed before the box gets the new one.
		                    handWithBackImage = Image.FromFile(file);
                            if (pictureBoxWithBackground.Image != null)
                                pictureBoxWithBackground.Image.Dispose();
                            pictureBoxWithBackground.Image = handWithBackImage;
	                    }
                        else if (file.Contains("HandImageWithoutBackground.bmp"))
                        {
                            handImage = Image.FromFile(file);
                            if (pictureBoxWithoutBackground.Image != null)
                                pictureBoxWithoutBackground.Image.Dispose();
                            pictureBoxWithoutBackground.Image = handImage;
                        }
                    }
                    // DrawSkeleton runs inside the try, so a missing image or bad line attribute
                    // is reported the same way.
                    DrawSkeleton();

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error on file loading. Details: " + ex.Message);
                }
            }
        }

        private void DrawSkeleton()
        {
            if (handData != null)
            {
                Image handImageForSkeleton = null;
                // Index 1 draws on a copy of the image without background and index 2 on a copy of
                // the one with background, so the shown originals stay unchanged. Index 0, or -1
                // when nothing is selected, draws on an empty bitmap sized like the image without
                // background.
                switch (comboBox1.SelectedIndex)
                {
                    case 1:
                        handImageForSkeleton = new Bitmap(handImage);
                        break;
                    case 2:
                        handImageForSkeleton = new Bitmap(handWithBackImage);
                        break;
                    default:
                        handImageForSkeleton = new Bitmap(handImage.Width, handImage.Height);
                        break;
                }
                if (handSkeletonLines != null)
                {
                    Graphics gr = Graphics.FromImage(handImageForSkeleton);
                    foreach (XmlNode node in handSkeletonLines)
                    {
                        // Line coordinates are shifted by the hand rectangle's origin; for example
                        // StartX 150 with rectangle X 100 is drawn at x 50.
                        PointF start = new PointF(
                            (float)Convert.ToDouble(node.Attributes["StartX"].Value) - handRectangle.X,
                            (float)Convert.ToDouble(node.Attributes["StartY"].Value) - handRectangle.Y);
                        PointF end = new PointF(
                            (float)Convert.ToDouble(node.Attributes["EndX"].Value) - handRectangle.X,
                            (float)Convert.ToDouble(node.Attributes["EndY"].Value) - handRectangle.Y);

                        gr.DrawLine(Pens.Red, start, end);
                        
                    }
                    gr.Dispose();
                }
                // The previous skeleton bitmap is disposed, since each draw creates a new one.
                if (pictureBoxSkeleton.Image != null)
                    pictureBoxSkeleton.Image.Dispose();
                pictureBoxSkeleton.Image = handImageForSkeleton;
            }
        }


        private void buttonLoadNext_Click(object sender, EventArgs e)
        {
            string folderLocation = textBoxFolderLocation.Text;
            // For "C:\data\set02", mainFolder is "C:\data" and lastFolder "set02"; with siblings
            // set01, set02 and set03 the next is set03, and from set03 it wraps to set01.
            int lastSlashIndex = folderLocation.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            if (lastSlashIndex < 0)
                return;
            string mainFolder = folderLocation.Substring(0, lastSlashIndex);
            string lastFolder = folderLocation.Substring(lastSlashIndex+1);
            string[] directories = System.IO.Directory.GetDirectories(mainFolder);
            Array.Sort(directories, StringComparer.Ordinal);
            string nextDirectory="";
            for (int i = 0; i < directories.Length; i++)
            {
                if (System.IO.Path.GetFileName(directories[i]) == lastFolder)
                {
                    nextDirectory = i == (directories.Length-1) ? directories[0]:directories[i + 1];
                }
            }
            // If no sibling matches, for example when the path ends in a separator, the text
            // becomes empty and LoadHandData does nothing.
            textBoxFolderLocation.Text = nextDirectory;
            LoadHandData();
        }
        #endregion
    }
}
