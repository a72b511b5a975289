/*
 * Declares a contract for reading and setting volume and maximum volume as DoubleRect values, plus
 * peak and average levels.
 */
namespace GemBox.Presentation;

internal interface IAudioEndpoint
{
    DoubleRect GetVolume();
    void SetVolume(DoubleRect volume);
    DoubleRect GetMaxVolume();
    void SetMaxVolume(DoubleRect maxVolume);
    double GetPeakLevel();
    double GetAverageLevel();
    bool IsSupported(FloatingObject floatingObject);
    DoubleRect ReadVolume(FloatingObject floatingObject);
    IAudioEndpoint Duplicate();
}
