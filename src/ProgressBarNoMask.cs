using UnityEngine;

/// <summary>
/// 进度条
/// </summary>
public class ProgressBarNoMask : MonoBehaviour
{
    public Transform fill;

    public void SetProgress(float progress)
    {
        fill.localScale = new Vector3(progress, fill.localScale.y, fill.localScale.z);
    }
}
