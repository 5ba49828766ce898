using System.Collections;
using UnityEngine;

/// <summary>
/// 摄像机
/// </summary>
public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shakes the camera by up to range for time seconds of unpaused play, then puts it back.
    /// </summary>
    public void ActiveShake(float time, float range)
    {
        StartCoroutine(IEShake(time, range));
    }

    IEnumerator IEShake(float time, float range)
    {
        Vector3 origin = this.transform.localPosition;
        while (time > 0f)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            this.transform.localPosition = origin + new Vector3((Random.value * 2f - 1f) * range, (Random.value * 2f - 1f) * range, 0f);
            time -= Time.deltaTime;
            yield return null;
        }
        this.transform.localPosition = origin;
    }
}
