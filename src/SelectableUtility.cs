/*
 * An extension that selects a Selectable as soon as it is active and enabled, checking once per
 * frame after PostLateUpdate. If that does not happen within maxDelay seconds of frame time,
 * nothing is selected.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.UI;

public static class SelectableUtility
{
    public static async void SelectWhenActive(this Selectable selectable, float maxDelay = 1f)
    {
        float time = 0;

        while (time < maxDelay)
        {
            if (selectable.isActiveAndEnabled)
            {
                selectable.Select();
                break;
            }
            else
            {
                await UniTask.Yield(PlayerLoopTiming.PostLateUpdate);

                time += UnityEngine.Time.deltaTime;
            }
        }
    }
}
