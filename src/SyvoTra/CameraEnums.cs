/*
 * Camera options: the plane the camera moves in, the perspective zoom method and the snap angle.
 */
namespace SyvoTra
{
    public enum CameraPlaneAxes
    {
        XY_2D_SIDESCROLL = 0,
        XZ_TOP_DOWN
    }

    public enum PerspectiveZoomMode
    {
        FIELD_OF_VIEW = 0,
        TRANSLATION
    }

    public enum SnapAngle
    {
        Straight_0_Degrees = 0,
        Diagonal_45_Degrees
    }
}
