/*
 * Keeps the player's picture collection and shows it in a fixed pool of folder panels, which are
 * handed out in the order folder names are first seen. Initialize rebuilds the panels from the
 * characters met and from the saved list of unlocked names. AddPicture records a new name, puts
 * the picture in its folder and can play an unlock animation that waits until PictureIsBeingAdded
 * is set back to false. Tapping a picture answers a dialogue choice or starts that picture's
 * dialogue, and holding it shows an enlarged view. foldersNames must stay index-aligned with
 * folders, and only ClearFolders creates it, so ClearFolders must run before any folder lookup.
 */
using Cysharp.Threading.Tasks;
using SaveSystem;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PicturesManager : SavableMonobehaviour
{
    /// <summary>
    /// Panels are claimed from the front, one per distinct folder name, so the array length caps
    /// how many folders can be shown at once.
    /// </summary>
    public PictureFolderManager[] folders;
    /// <summary>
    /// Holds the nicified names of the folders in use, where entry i names folders[i]. It is null
    /// until ClearFolders assigns it.
    /// </summary>
    private List<string> foldersNames;
    public PictureList pictureList;
    /// <summary>
    /// Saved names of unlocked pictures. AddPicture checks this list first, so a name is stored at
    /// most once.
    /// </summary>
    public SavableStringList availablePictures;
    public static PicturesManager Instance
    {
        get
        {
            return GameManager.Instance.picturesManager;
        }
    }
    public Selectable[] selectOnEnable;
    public Image bigPicture;
    public AspectRatioFitter bigPictureAspectRatioFitter;
    public TMP_Text bigPictureLabel;
    public string addPictureAnimationTrigger = "addPicture";
    public Image addPictureImage;
    public Animator addPictureAnimator;
    /// <summary>
    /// Closes every folder header, then selects the first entry of selectOnEnable whose own
    /// GameObject is active. activeSelf ignores parents, and the selection is left as it was if no
    /// entry qualifies.
    /// </summary>
    public void OnOpenMenu()
    {
        foreach (PictureFolderManager folder in folders)
        {
            folder.HeaderToggle.isOn = false;
        }

        foreach (Selectable selectable in selectOnEnable)
        {
            if (selectable.gameObject.activeSelf)
            {
                selectable.Select();
                break;
            }
        }
    }

    protected override void Awake()
    {
        this.InitializeSavables(0, 5);
        Initialize();
        PictureIsBeingAdded = false;
    }

    /// <summary>
    /// Characters met are added before saved names, so their folders take the lowest slots. Saved
    /// names go through InitialAddPicture, which neither appends to availablePictures again nor
    /// plays the animation. Names missing from pictureList are skipped without a message.
    /// </summary>
    public void Initialize()
    {
        Debug.Log("Initialize Pictures");
        ClearFolders();
        foreach (Character character in GameManager.Instance.charactersManager.CharactersMet())
        {
            AddPicture(character);
        }
        foreach (string imageString in availablePictures.Values)
        {
            InitialAddPicture(imageString);
        }
    }

    public void CreateList(List<string> pictureNames)
    {
        ClearFolders();
        AddPictures(pictureNames);
    }

    /// <summary>
    /// The image and the label are toggled independently: a null sprite with a name shows only the
    /// label, and an empty name hides the label.
    /// </summary>
    public void DisplayBigPicture(Sprite sprite, string name)
    {
        if (sprite != null)
        {
            bigPicture.sprite = sprite;
            bigPictureAspectRatioFitter.SetRatio(sprite);
            bigPicture.gameObject.SetActive(true);
        }
        else
        {
            bigPicture.gameObject.SetActive(false);
        }

        if(!string.IsNullOrEmpty(name))
        {
            bigPictureLabel.gameObject.SetActive(true);
            bigPictureLabel.text = name;
        }
        else
        {
            bigPictureLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The picture list is searched before the character list. If neither holds the name, nothing
    /// changes, so whatever big picture was last shown stays visible.
    /// </summary>
    public void DisplayBigPicture(string pictureName)
    {
        if (pictureList.itemList.ContainsObjectWithName(pictureName, out BasePicture foundPicture))
        {
            DisplayBigPicture(foundPicture.GetSprite, foundPicture.DisplayName);
        }
        else if (GameManager.Instance.charactersManager.characterList.itemList.ContainsName(pictureName, out foundPicture))
        {
            DisplayBigPicture(foundPicture.GetSprite, foundPicture.DisplayName);
        }
    }

    public void ClearBigPicture()
    {
        bigPicture.gameObject.SetActive(false);
        bigPictureLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Animation is off for bulk adds. Names already in availablePictures make AddPicture return
    /// false and add no panel entry.
    /// </summary>
    public void AddPictures(List<string> pictureNames)
    {
        for (int i = 0; i < pictureNames.Count; i++)
        {
            AddPicture(pictureNames[i], false);
        }
    }

    public void AddPicture(string pictureName)
    {
        AddPicture(pictureName, true);
    }

    /// <summary>
    /// The name is saved before the lookup, so a name that pictureList does not hold is still
    /// stored, and the method returns false. It returns true only for a new name that is found in
    /// pictureList.
    /// </summary>
    public bool AddPicture(string pictureName, bool animation)
    {
        if (!availablePictures.Values.Contains(pictureName))
        {
            availablePictures.Add(pictureName);
            bool pictureAdded = InitialAddPicture(pictureName, out BasePicture picture);
            if (animation && pictureAdded)
            {
                AddPictureAnimation(picture.GetSprite);
            }
            return pictureAdded;
        }
        return false;
    }

    private bool InitialAddPicture(string pictureName, out BasePicture picture)
    {
        if (pictureList.itemList.ContainsObjectWithName(pictureName, out picture))
        {
            AddPicture(picture);
            return true;
        }

        return false;
    }

    private bool InitialAddPicture(string pictureName)
    {
        return InitialAddPicture(pictureName, out BasePicture picture);
    }

    /// <summary>
    /// If every panel is taken by another folder, folderManager comes back null and the picture is
    /// not displayed, although its name may already be saved.
    /// </summary>
    public void AddPicture(BasePicture picture)
    {
        AddFolder(picture.Folder, out PictureFolderManager folderManager);
        if(folderManager != null)
        {
            Button.ButtonClickedEvent tapEvent = new Button.ButtonClickedEvent();
            // Both lambdas capture the picture and act by its name, so each tap or hold looks the
            // name up again at that moment.
            tapEvent.AddListener(() => ClickPicture(picture.Name));
            UnityEngine.Events.UnityEvent holdEvent = new Button.ButtonClickedEvent();
            holdEvent.AddListener(() => DisplayBigPicture(picture.Name));
            PictureDisplayInfo info = new PictureDisplayInfo(picture.Name, picture.GetSprite, tapEvent, holdEvent);
            folderManager.AddPicture(info);
        }
    }

    public bool PictureIsBeingAdded { get; set; }
    
    /// <summary>
    /// This is async void, so callers cannot await it and it returns at the first yield. The game
    /// mode is captured before switching to loading and is restored afterwards. For example, when
    /// called during exploration, the mode is loading while the animation plays and returns to
    /// exploration once the flag clears.
    /// </summary>
    public async void AddPictureAnimation(Sprite sprite, bool goToLoadingMode = true, GameManager.GameMode? gameModeAtStart = null)
    {
        if(gameModeAtStart == null)
        {
            gameModeAtStart = GameManager.Instance.Mode;
        }
        if(goToLoadingMode)
        {
            GameManager.Instance.Mode = GameManager.GameMode.loading;
        }
        addPictureImage.sprite = sprite;
        PictureIsBeingAdded = true;
        addPictureAnimator.SetTrigger(addPictureAnimationTrigger);
        // Polls once per frame at the end of the player loop until other code sets
        // PictureIsBeingAdded to false. The mode stays loading for that whole time.
        while (PictureIsBeingAdded)
        {
            await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
        }
        if(goToLoadingMode)
        {
            GameManager.Instance.Mode = gameModeAtStart.Value;
        }
    }

    /// <summary>
    /// Claims a panel the same way as the overload below but returns no manager. Names are compared
    /// after Nicify, so raw names that nicify to the same text share one folder.
    /// </summary>
    public void AddFolder(string name)
    {
        if (!HasFolderNamed(name) && foldersNames.Count < folders.Length)
        {
            string nicifiedName = name.Nicify();
            PictureFolderManager manager = folders[foldersNames.Count];
            manager.Label = nicifiedName + " :";
            manager.gameObject.SetActive(true);
            foldersNames.Add(nicifiedName);
        }
    }

    /// <summary>
    /// An existing folder is reused by index. Otherwise the next free panel is labelled with the
    /// nicified name followed by " :" and shown. If the pool is full, the out value is null.
    /// </summary>
    public void AddFolder(string name, out PictureFolderManager folderManager)
    {
        if(HasFolderNamed(name, out int index))
        {
            folderManager = folders[index];
            return;
        }
        else if (foldersNames.Count < folders.Length)
        {
            string nicifiedName = name.Nicify();
            folderManager = folders[foldersNames.Count];
            folderManager.Label = nicifiedName + " :";
            folderManager.gameObject.SetActive(true);
            foldersNames.Add(nicifiedName);
            return;
        }
        folderManager = null;
    }

    /// <summary>
    /// Resets every panel and starts a new name list, so the next folder claimed goes into slot 0.
    /// </summary>
    public void ClearFolders()
    {
        foldersNames = new List<string>();
        foreach (PictureFolderManager folder in folders)
        {
            folder.Label = "Label :";
            folder.ClearPictures();
            folder.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shifts the labels and contents of every later folder down one slot to keep folders[i]
    /// aligned with foldersNames[i]. The slot at the new count is then emptied.
    /// </summary>
    public void DeleteFolder(string name)
    {
        if(HasFolderNamed(name, out int index))
        {
            foldersNames.RemoveAt(index);

            // Each later panel's label and pictures move into the slot before it. For example,
            // with folders A, B and C in use and B deleted, slot 1 takes C and slot 2 takes slot
            // 3's contents. Then slot 2, the new count, is cleared and hidden.
            for(int i = index; i < folders.Length - 1; i++)
            {
                folders[i].Label = folders[i + 1].Label;
                folders[i].CreateList(folders[i + 1].PicturesInfo());
            }

            int length = foldersNames.Count;
            folders[length].ClearPictures();
            folders[length].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The input is nicified before it is compared with the stored nicified names. The index is -1
    /// when no name matches.
    /// </summary>
    public bool HasFolderNamed(string name, out int index)
    {
        string nicifiedName = name.Nicify();
        for (int i = 0; i < foldersNames.Count; i++)
        {
            if (foldersNames[i] == nicifiedName)
            {
                index = i;
                return true;
            }
        }
        index = -1;
        return false;
    }

    public bool HasFolderNamed(string name)
    {
        return HasFolderNamed(name, out int index);
    }

    /// <summary>
    /// In dialogue, if the current choice offers only picture answers, closing quits or skips it so
    /// the dialogue can continue. The menu is then hidden and the stored selection restored.
    /// Outside dialogue, closing returns to the main page.
    /// </summary>
    public void CloseButton()
    {
        if (GameManager.Instance.Mode == GameManager.GameMode.dialogue)
        {
            if (!GameManager.Instance.dialogueManager.dialogueBranchInfo.HasNonPictureChoices)
            {
                if (GameManager.Instance.dialogueManager.hasQuit)
                {
                    GameManager.Instance.dialogueManager.MakeQuitChoice();
                }
                else
                {
                    GameManager.Instance.dialogueManager.SkipChoice();
                }
            }
            GameManager.Instance.poltrManager.Mode = PoltrManager.PoltrMode.hidden;
            GameManager.Instance.eventSystemHelper.SelectStoredSelection();
        }
        else
        {
            GameManager.Instance.poltrManager.Mode = PoltrManager.PoltrMode.mainPage;
        }
    }

    /// <summary>
    /// During dialogue a click answers the current choice. Otherwise the picture list and the
    /// character list are checked independently, unlike DisplayBigPicture, which stops at the first
    /// match.
    /// </summary>
    public void ClickPicture(string pictureName)
    {
        Debug.Log("Picture " + pictureName + " clicked");
        if (GameManager.Instance.Mode == GameManager.GameMode.dialogue)
        {
            GameManager.Instance.dialogueManager.MakePictureChoice(pictureName);
        }
        else
        {
            if (pictureList.itemList.ContainsObjectWithName(pictureName, out BasePicture foundPicture))
            {
                GameManager.Instance.dialogueManager.StartDialogue(foundPicture.GetDialogueTree, foundPicture.StartNode);
            }
            if (GameManager.Instance.charactersManager.characterList.itemList.ContainsObjectWithName(pictureName, out foundPicture))
            {
                GameManager.Instance.dialogueManager.StartDialogue(foundPicture.GetDialogueTree, foundPicture.StartNode);
            }
        }
    }
}
