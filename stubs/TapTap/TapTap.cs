// Stand-in for the TapTap SDK (TapTap.Bootstrap, TapTap.Common, TapTap.Login), a sign-in service:
// no network. The TapTap account is named by TAPTAP_NICKNAME and TAPTAP_AVATAR; the signed-in
// user is kept in PlayerPrefs. Every Task it returns is already complete.
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TapTap.Bootstrap;
using TapTap.Common;
using UnityEngine;

namespace TapTap.Common
{
    public enum RegionType
    {
        CN,
    }

    public class TapConfig
    {
        internal string clientID, clientToken, serverURL;
        internal RegionType regionType;

        public class Builder
        {
            readonly TapConfig config = new TapConfig();

            public Builder ClientID(string clientID)
            {
                config.clientID = clientID;
                return this;
            }

            public Builder ClientToken(string clientToken)
            {
                config.clientToken = clientToken;
                return this;
            }

            public Builder ServerURL(string serverURL)
            {
                config.serverURL = serverURL;
                return this;
            }

            public Builder RegionType(RegionType regionType)
            {
                config.regionType = regionType;
                return this;
            }

            public TapConfig ConfigBuilder() => config;
        }
    }

    public class TapException : Exception
    {
        public int code;
        public string message;

        public TapException(int code, string message) : base(message)
        {
            this.code = code;
            this.message = message;
        }
    }
}

namespace TapTap.Bootstrap
{
    public static class TapBootstrap
    {
        internal static TapConfig config;

        /// <summary>
        /// Only stores the config; none of its values are checked or used, beyond Login requiring
        /// it to be non-null.
        /// </summary>
        public static void Init(TapConfig config) => TapBootstrap.config = config;
    }

    public class TDSUser
    {
        const string Key = "TapTap.CurrentUser";
        [JsonProperty] string objectId;
        [JsonProperty] bool anonymous;
        [JsonProperty] internal string nickname, avatar;

        public bool IsAnonymous => anonymous;

        public static Task<TDSUser> LoginAnonymously() => Login(new TDSUser { anonymous = true });

        /// <summary>With no TapTap account set, the login is cancelled (code 80002).</summary>
        public static Task<TDSUser> LoginWithTapTap()
        {
            string nickname = Environment.GetEnvironmentVariable("TAPTAP_NICKNAME");
            if (string.IsNullOrEmpty(nickname))
            {
                return Task.FromException<TDSUser>(new TapException(80002, "login cancelled"));
            }
            return Login(new TDSUser { nickname = nickname, avatar = Environment.GetEnvironmentVariable("TAPTAP_AVATAR") });
        }

        static Task<TDSUser> Login(TDSUser user)
        {
            if (TapBootstrap.config == null)
            {
                return Task.FromException<TDSUser>(new TapException(-1, "TapBootstrap.Init was not called"));
            }
            // Each login makes a new objectId, so signing in again with the same nickname gives a
            // different user, whereas the real service keeps one id per account.
            user.objectId = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(Key, JsonConvert.SerializeObject(user));
            return Task.FromResult(user);
        }

        public static Task<TDSUser> GetCurrent()
        {
            string saved = PlayerPrefs.GetString(Key, string.Empty);
            return Task.FromResult(saved == string.Empty ? null : JsonConvert.DeserializeObject<TDSUser>(saved));
        }

        public static Task Logout()
        {
            PlayerPrefs.DeleteKey(Key);
            return Task.CompletedTask;
        }

        public override string ToString() => $"TDSUser {objectId} {(anonymous ? "anonymous" : nickname)}";
    }
}

namespace TapTap.Login
{
    public class Profile
    {
        public string name, avatar;
    }

    public static class TapLogin
    {
        public static async Task<Profile> FetchProfile()
        {
            TDSUser user = await TDSUser.GetCurrent();
            if (user == null || user.IsAnonymous)
            {
                throw new TapException(-1, "no TapTap account is signed in");
            }
            return new Profile { name = user.nickname, avatar = user.avatar };
        }
    }
}
