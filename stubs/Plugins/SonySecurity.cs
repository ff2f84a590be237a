// Stands in for the anti-tamper SDK's SonySecurity component (its checks' first start times, in seconds).
using UnityEngine;

public class SonySecurity : MonoBehaviour
{
    public float FirstDataDirectoryCheckStartTime { get; set; }
    public float FirstCompareImageSizeCheckStartTime { get; set; }
    public float FirstHiddenSectionCheckTime { get; set; }
    public float FirstLicenceCheckStartTime { get; set; }
}
