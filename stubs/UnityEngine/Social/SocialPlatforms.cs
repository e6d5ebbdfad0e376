// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser, members as used.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}
