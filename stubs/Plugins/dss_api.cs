// Stands in for the anti-tamper SDK's dss_api: it reports failures through CrackDetected and never a pass.
using System;

public static class dss_api
{
    public enum FailReason
    {
        AssetsMissing
    }

    public static event Action<FailReason, int> CrackDetected;

    // The security assets are missing: reported as a detected crack.
    public static void AssetsFailed()
    {
        if (CrackDetected != null)
            CrackDetected(FailReason.AssetsMissing, (int)FailReason.AssetsMissing);
    }
}
