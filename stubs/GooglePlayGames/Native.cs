// Stand-in for Google Play Games' native bridge (BaseReferenceHolder, NativeVideoCapabilities, Cwrapper.VideoManager/Types/CommonErrorStatus): no native library, so video capture reports no capabilities.
using System;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder : IDisposable
    {
        HandleRef mSelfPointer;

        public BaseReferenceHolder(IntPtr pointer)
        {
            mSelfPointer = new HandleRef(this, pointer);
        }

        protected HandleRef SelfPtr()
        {
            if (mSelfPointer.Handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("Attempted to use object after it was cleaned up");
            }
            return mSelfPointer;
        }

        protected abstract void CallDispose(HandleRef selfPointer);

        public void Dispose()
        {
            if (mSelfPointer.Handle != IntPtr.Zero)
            {
                CallDispose(mSelfPointer);
                mSelfPointer = new HandleRef(this, IntPtr.Zero);
            }
        }
    }

    public class NativeVideoCapabilities : BaseReferenceHolder
    {
        NativeVideoCapabilities(IntPtr selfPtr) : base(selfPtr)
        {
        }

        protected override void CallDispose(HandleRef selfPointer)
        {
        }

        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            return pointer.Equals(IntPtr.Zero) ? null : new NativeVideoCapabilities(pointer);
        }
    }
}

namespace GooglePlayGames.Native.Cwrapper
{
    public static class Types
    {
    }

    public static class CommonErrorStatus
    {
        public enum ResponseStatus
        {
            VALID = 1,
            VALID_BUT_STALE = 2,
            ERROR_LICENSE_CHECK_FAILED = -1,
            ERROR_INTERNAL = -2,
            ERROR_NOT_AUTHORIZED = -3,
            ERROR_VERSION_UPDATE_REQUIRED = -4,
            ERROR_TIMEOUT = -5,
        }
    }

    public static class VideoManager
    {
        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self)
        {
        }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self)
        {
            return CommonErrorStatus.ResponseStatus.ERROR_INTERNAL;
        }

        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self)
        {
            return IntPtr.Zero;
        }
    }
}
