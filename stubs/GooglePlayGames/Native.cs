// Stand-in for Google Play Games' native bridge (BaseReferenceHolder, NativeVideoCapabilities, Cwrapper.VideoManager/Types/CommonErrorStatus): no native library, so video capture reports no capabilities.
using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder
    {
        HandleRef mSelfPointer;

        public BaseReferenceHolder(IntPtr pointer)
        {
            mSelfPointer = new HandleRef(this, pointer);
        }

        protected HandleRef SelfPtr()
        {
            return mSelfPointer;
        }

        protected abstract void CallDispose(HandleRef selfPointer);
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
        // Read only for its sign, above zero a success; the stand-in answers zero.
        public enum ResponseStatus
        {
        }
    }

    public static class VideoManager
    {
        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self)
        {
        }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self)
        {
            // Always zero here; the plugin reads the status from the native response.
            return 0;
        }

        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self)
        {
            // Always a null pointer here, so FromPointer gives null; the plugin returns the
            // response's capabilities handle.
            return IntPtr.Zero;
        }
    }
}
