/*
 * Builds a TapTap SDK config with client ID, token, server URL and the CN region, and passes it to
 * TapBootstrap.Init in Awake.
 */
using UnityEngine;
using TapTap.Bootstrap;
using TapTap.Common;
using TapTap.Login;


public class TapInit : MonoBehaviour
{
    private void Awake()
    {
        TapBootstrap.Init(new TapConfig.Builder()
                .ClientID("YOUR_CLIENT_ID")
                .ClientToken("YOUR_CLIENT_TOKEN")
                .ServerURL("https://app-server.example")
                .RegionType(RegionType.CN)
                .ConfigBuilder());

    }
}
