using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;

namespace GooglePlayGames
{
    // The IClientImpl interface abstracts differences between the iOS and Android implementations
    // behind a common interface. Different platforms have access to different features,
    // and are missing different features.  Our goals are to provide a portable version of the Play
    // Games API to all compatible platforms, while at the same time supporting
    // as much platform-specific functionality as possible.  This interface
    // exists for two reasons: to clarify which version of our API we support
    // (see below), and to make it easier to write platform-specific extensions
    // for our API.
    // Our supported version: 1.6
    internal interface IClientImpl
    {
        /// <summary>
        /// Each platform turns the shared client configuration into its own configuration object.
        /// </summary>
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        /// <summary>
        /// The result arrives through the callback with a status code, not as a return value.
        /// apiClientPtr is a native handle.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

        /// <summary>
        /// apiClient is a raw native handle, not a managed object.
        /// </summary>
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
