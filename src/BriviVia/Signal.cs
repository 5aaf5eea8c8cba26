/*
 * Declares the calls that a player's controls make on the playback engine, split into commands and
 * value queries. It also declares two callback types: one delivers a task's details and the other
 * an integer error code.
 */
namespace BriviVia
{
    public interface IPlayerInterface
    {
        void onActionedPause();

        void onActionedPlay();

        void onActionedGoBack();

        void onActionedSlowMove(float x);

        void onActionedSlowMoveUp();

        int onGetDuration();

        int onGetCurrentPosition();

        int onGetVideoWidth();

        int onGetVideoHeight();

        int onGetCurrentSolutionMode();

        bool onGet720SolutionModeAvailable();

        bool onGet1080SolutionModeAvailable();

        bool onGetIsLocal();

        bool onGetIsSeeking();

        bool onGetIsPrepared();

        bool onGetIsBuffering();

        string onGetDisplayName();

        /// <summary>
        /// Takes a float progress while onGetDuration and onGetCurrentPosition return ints, so an
        /// implementer must convert between the two.
        /// </summary>
        void onSeekTo(float progress);

        void onSetSolutionMode(int mode);

        void onSetTextureMode(MediaPlayerSurface.TextureMode mode);

        void onSetGyroScopeState(bool isOn);

        void onFlip(bool forward);
    }

    public delegate void OnGetVodTask(VodTaskInfo vodTaskInfo);
    public delegate void OnGetVodTaskErrorCode(int errorCode);
}
