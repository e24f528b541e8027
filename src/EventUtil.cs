/*
 * Extension helpers for transforms, GameObjects, UI images, materials, UnityEvents and audio
 * sources. The position setters replace one or two world-space coordinates and keep the others.
 * The lookup helpers wrap Transform.Find and GetComponentsInChildren, and the GameObject overloads
 * forward to the Transform versions. The colour helpers adjust RGB on an Image or Material.
 * PlayWithFade cross-fades an AudioSource with DOTween tweens and chains the fade-in to the end of
 * the fade-out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public static class EventUtil
{
    /// <summary>
    /// This works in world space, so the other two axes keep their world values even on a parented
    /// transform.
    /// </summary>
    public static void SetPositionX(this Transform thiz, float x)
    {
        thiz.position = new Vector3(x, thiz.position.y, thiz.position.z);
    }

    public static void SetPositionY(this Transform thiz, float y)
    {
        thiz.position = new Vector3(thiz.position.x, y, thiz.position.z);
    }

    public static void SetPositionZ(this Transform thiz, float z)
    {
        thiz.position = new Vector3(thiz.position.x, thiz.position.y, z);
    }

    public static void SetPositionXZ(this Transform thiz, float x, float z)
    {
        thiz.position = new Vector3(x, thiz.position.y, z);
    }

    public static T FindChildComponent<T>(this Transform self, string childName)
    {
        if (string.IsNullOrEmpty(childName)) return default;

        // Find matches a direct child's name or a slash-separated path, not a deeper descendant by
        // name alone.
        var trans = self.Find(childName);
        if (!trans) return default;

        return trans.GetComponent<T>();
    }

    public static List<T> FindComponentsByNamePrefix<T>(this Transform self, string prefix) where T : Object
    {
        List<T> list = new List<T>();
        // The search includes inactive objects and the object itself.
        self.GetComponentsInChildren(true, list);
        // The loop runs backwards so that RemoveAt does not shift entries that have not yet been
        // checked.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            T item = list[i];
            if (!item.name.StartsWith(prefix))
            {
                list.RemoveAt(i);
            }
        }

        return list;
    }

    public static T GetChildComponent<T>(this GameObject thiz, string childName)
    {
        return thiz.transform.FindChildComponent<T>(childName);
    }

    public static List<T> FindComponentsByNamePrefix<T>(this GameObject self, string prefix) where T : Object
    {
        return self.transform.FindComponentsByNamePrefix<T>(prefix);
    }

    public static void DeactivateChildren(this GameObject thiz)
    {
        // Only direct children change; grandchildren keep their own active flags.
        foreach (Transform item in thiz.transform)
        {
            item.gameObject.SetActive(value: false);
        }
    }

    public static void ActivateChildren(this GameObject thiz)
    {
        foreach (Transform item in thiz.transform)
        {
            item.gameObject.SetActive(value: true);
        }
    }

    public static void ShowObject(this GameObject thiz)
    {
        // A CanvasGroup must be on the object; the GameObject stays active, and only visibility
        // and input handling change.
        CanvasGroup group = thiz.GetComponent<CanvasGroup>();
        group.alpha = 1f;
        group.blocksRaycasts = true;
        group.interactable = true;
    }

    public static void HideObject(this GameObject thiz)
    {
        CanvasGroup group = thiz.GetComponent<CanvasGroup>();
        group.alpha = 0f;
        group.blocksRaycasts = false;
        group.interactable = false;
    }

    public static void DestroyChildren(this GameObject thiz)
    {
        // Destroy is deferred to the end of the frame, so iterating the children while destroying
        // them still visits each one.
        foreach (Transform item in thiz.transform)
        {
            Object.Destroy(item.gameObject);
        }
    }

    public static void ScaleColor(this UnityEngine.UI.Image image, float value)
    {
        float a = image.color.a;
        // Multiplying a Color scales all four channels, so alpha is saved and restored. For
        // example, (0.5, 0.4, 0.2, 1) scaled by 0.5 gives (0.25, 0.2, 0.1, 1).
        Color color = image.color * value;
        color.a = a;
        image.color = color;
    }

    public static void AddBrightness(this UnityEngine.UI.Image image, float value)
    {
        Color color = image.color;
        // No clamping is applied, so channels can go above 1, or below 0 for a negative value.
        color.r += value;
        color.g += value;
        color.b += value;
        image.color = color;
    }

    public static void SetAlpha(this UnityEngine.UI.Image image, float value)
    {
        Color color = image.color;
        color.a = value;
        image.color = color;
    }

    public static void ScaleMaterialColor(this Material material, float value)
    {
        float a = material.color.a;
        Color color = material.color * value;
        color.a = a;
        material.color = color;
    }

    public static void SetColorValueHsv(this Material material, float value)
    {
        // The argument replaces the saturation; hue and V are kept. HSVToRGB returns an opaque
        // colour, so the material's alpha becomes 1.
        Color.RGBToHSV(material.color, out var H, out var S, out var V);
        S = value;
        Color color = Color.HSVToRGB(H, S, V, true);
        material.color = color;
    }

    public static int ToInt(this PanelKind thiz)
    {
        return (int)thiz;
    }

    public static void SetListener(this UnityEvent thiz, UnityAction call)
    {
        // RemoveAllListeners clears only listeners added from script; persistent listeners set in
        // the inspector remain.
        thiz.RemoveAllListeners();
        thiz.AddListener(call);
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        T val = component.GetComponent<T>();
        if (val == null)
        {
            val = component.gameObject.AddComponent<T>();
        }

        return val;
    }

    public static void PlayWithFade(this AudioSource audio, AudioClip clip, bool mute, float maxVolume = 1f,
        float duration = 2f)
    {
        // The local function captures maxVolume, so setting it to 0 when muted changes the fade
        // target.
        void playClipInterior()
        {
            audio.clip = clip;
            audio.volume = 0f;
            audio.Play();
            if (mute)
            {
                maxVolume = 0f;
            }

            audio.DOFade(maxVolume, duration);
        }

        // With no current clip, playback starts immediately. Otherwise the old clip fades to 0 and
        // then the new one fades up, so the defaults give 2 seconds out plus 2 seconds in.
        if (!audio.clip)
            playClipInterior();
        else
            audio.DOFade(0f, duration).onComplete = playClipInterior;
    }
}
