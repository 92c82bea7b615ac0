/*
 * Chooses how depth values are drawn by the Get2DImage methods.
 */
namespace GarvoTec.ImageAnalyzer
{
    public enum ImageTransferMode2D
    { 
        None,
        Monochrome,
        OpenNIHistogram
    }
}
