/*
 * Wraps a native capture-capabilities response handle and reads its status and video capabilities
 * through VideoManager native calls. Disposing the wrapper releases the handle through the
 * matching VideoManager dispose call.
 */
using System;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;
using Types = GooglePlayGames.Native.Cwrapper.Types;

namespace GooglePlayGames.Native.PInvoke
{
	internal class GetCaptureCapabilitiesResponse : BaseReferenceHolder
	{
		internal GetCaptureCapabilitiesResponse(IntPtr selfPointer)
			: base(selfPointer)
		{
		}

		protected override void CallDispose(HandleRef selfPointer)
		{
			VideoManager.VideoManager_GetCaptureCapabilitiesResponse_Dispose(SelfPtr());
		}

		internal CommonErrorStatus.ResponseStatus GetStatus()
		{
			return VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetStatus(SelfPtr());
		}

		internal bool RequestSucceeded()
		{
			// Any status value greater than zero counts as success; zero and negative values count
			// as failure.
			return (GetStatus() > 0);
		}

		internal NativeVideoCapabilities GetData()
		{
			return NativeVideoCapabilities.FromPointer(
				VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(SelfPtr()));
		}

		internal static GetCaptureCapabilitiesResponse FromPointer(IntPtr pointer)
		{
			// A zero pointer yields null, so callers must null-check before calling GetStatus or
			// GetData.
			if (pointer.Equals(IntPtr.Zero))
			{
				return null;
			}
			return new GetCaptureCapabilitiesResponse(pointer);
		}
	}
}
