/*
 * Declares media playback control: play by file name, stop and pause.
 */
namespace Infrastructure.Common.Contracts
{
    public interface IMediaService
    {
        void Play(string fileName);

        void Stop();

        void Pause();
    }
}
