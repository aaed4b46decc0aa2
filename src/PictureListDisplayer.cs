/*
 * Fills a fixed array of pre-made button slots from picture descriptions, each carrying a name, a
 * sprite, and click and highlight events. A counter tracks how many slots from the front are in
 * use. Entries beyond capacity are dropped without notice. Deleting shifts later entries down one
 * so the used slots stay contiguous, and clearing hides every slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PictureDisplayInfo
{
    public string name;
    public Sprite sprite;
    public Button.ButtonClickedEvent selectEvent;
    public UnityEngine.Events.UnityEvent highlightEvent;

    public PictureDisplayInfo()
    {
        name = String.Empty;
        sprite = null;
        selectEvent = null;
        highlightEvent = null;
    }

    public PictureDisplayInfo(string pictureName, Sprite picture, Button.ButtonClickedEvent select, UnityEngine.Events.UnityEvent highlight)
    {
        name = pictureName;
        sprite = picture;
        selectEvent = select;
        highlightEvent = highlight;
    }
}
public class PictureListDisplayer : PictureListDisplayerBase<ButtonPlus, PictureDisplayInfo>
{
}

public class PictureListDisplayerBase<T0, T1> : MonoBehaviour where T0 : ButtonPlus where T1 : PictureDisplayInfo
{
   

    [Serializable]
    public struct PictureContainer
    {
        private string name;

        public string Name
        {
            get => name;
            set => name = value;
        }

        public T0 container;
    }

    /// <summary>
    /// Invariant: slots 0 to size-1 are filled and shown, and the rest are empty and hidden.
    /// </summary>
    private int size = 0;

    public PictureContainer[] pictureContainers;

    public void CreateList(IEnumerable<T1> displayInfos)
    {
        ClearPictures();
        AddPictures(displayInfos);
    }

    public void AddPictures(IEnumerable<T1> displayInfos)
    {
        foreach (T1 info in displayInfos)
        {
            // Stops at capacity; remaining entries are ignored.
            if (size >= pictureContainers.Length)
                return;
            
            AddPicture(info);
        }
    }
    
    public void AddPicture(T1 displayInfo)
    {
        if (size < pictureContainers.Length)
        {
            SetPicture(size, displayInfo);
            size++;
        }
    }

    public virtual void SetPicture(int index, T1 displayInfo)
    {
        // The index is not checked here; AddPicture keeps it below capacity. The aspect fitter is
        // looked up among the image's children.
        pictureContainers[index].container.targetImage.sprite = displayInfo.sprite;
        pictureContainers[index].container.targetImage.GetComponentInChildren<AspectRatioFitter>()
            .SetRatio(displayInfo.sprite);
        pictureContainers[index].Name = displayInfo.name;
        pictureContainers[index].container.onClick = displayInfo.selectEvent;
        pictureContainers[index].container.onHighlight = displayInfo.highlightEvent;
        pictureContainers[index].container.gameObject.SetActive(true);
    }

    public void DeletePicture(string name)
    {
        // Matches case-insensitively on the first filled slot. With A, B, C and A deleted, slots 0
        // and 1 take B and C, slot 2 is hidden, and size becomes 2.
        if (ContainerHasName(name, out int index))
        {
            for (int i = index; i < size - 1; i++)
            {
                pictureContainers[i].Name = pictureContainers[i + 1].Name;
                pictureContainers[i].container.targetImage.sprite =
                    pictureContainers[i + 1].container.targetImage.sprite;
                pictureContainers[i].container.onClick = pictureContainers[i + 1].container.onClick;
                pictureContainers[i].container.onHighlight = pictureContainers[i + 1].container.onHighlight;
            }

            pictureContainers[size - 1].container.gameObject.SetActive(false);
            pictureContainers[size - 1].Name = String.Empty;
            pictureContainers[size - 1].container.targetImage.sprite = null;
            pictureContainers[size - 1].container.onClick = null;
            size--;
        }
    }

    public void ClearPictures()
    {
        size = 0;
        for (int i = 0; i < pictureContainers.Length; i++)
        {
            pictureContainers[i].Name = String.Empty;
            pictureContainers[i].container.targetImage.sprite = null;
            pictureContainers[i].container.onClick = null;
            pictureContainers[i].container.gameObject.SetActive(false);
        }
    }

    public bool ContainerHasName(string name, out int index)
    {
        index = -1;
        for (int i = 0; i < size; i++)
        {
            // Searches only filled slots, ignores case, and returns the first match.
            if (pictureContainers[i].Name.ToLower() == name.ToLower())
            {
                index = i;
                return true;
            }
        }

        return false;
    }

    public bool ContainerHasName(string name)
    {
        return ContainerHasName(name, out int i);
    }

    public List<T1> PicturesInfo()
    {
        List<T1> infos = new List<T1>();
        foreach (PictureContainer pictureContainer in pictureContainers)
        {
            // Stops at the first empty name, which relies on used slots being contiguous from the
            // front.
            if (pictureContainer.Name == String.Empty)
                break;

            infos.Add(new PictureDisplayInfo(pictureContainer.Name, pictureContainer.container.targetImage.sprite,
                pictureContainer.container.onClick, pictureContainer.container.onHighlight) as T1);
        }

        return infos;
    }
}
