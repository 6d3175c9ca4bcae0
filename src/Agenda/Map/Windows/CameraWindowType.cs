/*
 * Names the camera windows; each CameraWindow entry carries one as its Type.
 */
namespace Agenda.Map.Windows
{
    public enum CameraWindowType
    {
        Map,
        RegionView,
        Upgrades
    }
}
