/*
 * Stand-in for the OpenNI sensor and its hand tracker (this machine has no depth sensor). It plays
 * the 16-bit binary PGM frames of the folder named by GARVOTEC_SENSOR_FRAMES, in name order and
 * over again, about 30 a second; the tracked hand point is the nearest pixel with a reading.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using GarvoTecCore;

namespace GarvoTecOpenNI
{
    public class SensorConnector
    {
        public delegate void ImageHandler(object sender, Frame rgb, Frame depth, Point3D[] handPoints);

        public event ImageHandler UpdateImage;

        private List<Frame> frames = new List<Frame>();
        private List<int> nearestPixels = new List<int>();
        private volatile bool running;

        public SensorConnector()
        {
            string folder = Environment.GetEnvironmentVariable("GARVOTEC_SENSOR_FRAMES");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                throw new InvalidOperationException("No depth sensor: GARVOTEC_SENSOR_FRAMES names no folder of frames");
            }

            string[] files = Directory.GetFiles(folder, "*.pgm");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                ReadFrame(file);
            }
            if (frames.Count == 0)
            {
                throw new InvalidOperationException("No depth sensor: no *.pgm frame in " + folder);
            }
        }

        private void ReadFrame(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            string[] header = new string[4];
            int position = 0;
            for (int i = 0; i < header.Length; i++)
            {
                while (char.IsWhiteSpace((char)bytes[position]))
                {
                    position++;
                }
                int start = position;
                while (!char.IsWhiteSpace((char)bytes[position]))
                {
                    position++;
                }
                header[i] = Encoding.ASCII.GetString(bytes, start, position - start);
            }
            position++;
            if (header[0] != "P5" || header[3] != "65535")
            {
                throw new InvalidDataException(file + " is no 16-bit binary PGM");
            }

            int width = int.Parse(header[1]);
            int height = int.Parse(header[2]);
            ValueType[] data = new ValueType[width * height];
            int nearest = -1;
            for (int i = 0; i < data.Length; i++)
            {
                ushort depth = (ushort)(bytes[position + 2 * i] << 8 | bytes[position + 2 * i + 1]);
                data[i] = depth;
                if (depth > 0 && (nearest < 0 || depth < (ushort)data[nearest]))
                {
                    nearest = i;
                }
            }
            frames.Add(new Frame(width, height, data));
            nearestPixels.Add(nearest);
        }

        //Runs on the calling thread until Stop.
        public void Start()
        {
            running = true;
            Stopwatch clock = new Stopwatch();
            for (int i = 0; running; i = (i + 1) % frames.Count)
            {
                clock.Restart();
                Frame depth = new Frame(frames[i].GetWidth(), frames[i].GetHeight(), frames[i].GetData());
                int nearest = nearestPixels[i];
                Point3D[] handPoints = nearest < 0 ? new Point3D[0] : new Point3D[] {
                    new Point3D(nearest % depth.GetWidth(), nearest / depth.GetWidth(), (ushort)depth.GetData()[nearest]) };

                ImageHandler handler = UpdateImage;
                if (handler != null)
                {
                    handler(this, null, depth, handPoints);
                }
                Thread.Sleep(Math.Max(0, 33 - (int)clock.ElapsedMilliseconds));
            }
        }

        public void Stop()
        {
            running = false;
        }
    }
}
