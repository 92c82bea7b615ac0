/*
 * Stand-in for the OpenNI sensor's frame (this machine has no depth sensor): one depth picture,
 * ushort millimetres row by row, 0 where the sensor has no reading.
 */
using System;

namespace GarvoTecOpenNI
{
    public class Frame
    {
        private int width;
        private int height;
        private ValueType[] data;

        public Frame(int pWidth, int pHeight, ValueType[] pData)
        {
            this.width = pWidth;
            this.height = pHeight;
            this.data = pData;
        }

        public ValueType[] GetData()
        {
            return data;
        }

        public int GetWidth()
        {
            return width;
        }

        public int GetHeight()
        {
            return height;
        }
    }
}
