using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

#if UNITY_STANDALONE && !UNITY_EDITOR_OSX
using Steamworks;
#endif

public class WorkshopManager : ResourceSingleton<WorkshopManager>
{

#if UNITY_STANDALONE && !UNITY_EDITOR_OSX
    //Detail callback
    Steamworks.CallResult<Steamworks.CreateItemResult_t> OnCreateItemResultCallResult;
    Steamworks.CallResult<Steamworks.SubmitItemUpdateResult_t> OnSubmitItemUpdateResultCallResult;
    Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> OnSteamUGCQueryCompletedCallResult;
    Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> OnSteamAllUGCQueryCompletedCallResult;
    Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> OnSteamUserUGCQueryCompletedCallResult;
    Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> OnSteamAllUGCMyPublishedQueryCompletedCallResult;
    Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> OnSteamFavouritedUGCQueryCompletedCallResult;
    Steamworks.CallResult<Steamworks.GetAppDependenciesResult_t> OnAppDependenciesCallResult;
    Steamworks.CallResult<Steamworks.UserFavoriteItemsListChanged_t> OnUserFavoriteItemsListChangedCallResult;

    Steamworks.Callback<Steamworks.PersonaStateChange_t> m_PersonaStateChange;

    Steamworks.CallResult<Steamworks.SetUserItemVoteResult_t> OnSetUserItemVoteResultCallResult;
    Steamworks.CallResult<Steamworks.GetUserItemVoteResult_t> OnGetUserItemVoteResultCallResult;

    Steamworks.CallResult<Steamworks.DeleteItemResult_t> OnDeleteItemResultCallResult;

    Steamworks.Callback<Steamworks.ItemInstalled_t> m_ItemInstalled;
    Steamworks.Callback<Steamworks.DownloadItemResult_t> m_DownloadItemResult;

    Steamworks.CallResult<Steamworks.RemoteStorageSubscribePublishedFileResult_t> OnRemoteStorageSubscribePublishedFileResultCallResult;
    Steamworks.CallResult<Steamworks.RemoteStorageUnsubscribePublishedFileResult_t> OnRemoteStorageUnsubscribePublishedFileResultCallResult;
    Steamworks.CallResult<Steamworks.RemoteStorageDownloadUGCResult_t> OnRemoteStorageDownloadUGCResultCallResult;
#endif

    //state flags
    bool initalised;

    void Init()
    {
        if (initalised) { return; }

#if UNITY_STANDALONE && !UNITY_EDITOR_OSX
        //steam specific
        OnRemoteStorageSubscribePublishedFileResultCallResult = Steamworks.CallResult<Steamworks.RemoteStorageSubscribePublishedFileResult_t>.Create(OnRemoteStorageSubscribePublishedFileResult);
        OnRemoteStorageUnsubscribePublishedFileResultCallResult = Steamworks.CallResult<Steamworks.RemoteStorageUnsubscribePublishedFileResult_t>.Create(OnRemoteStorageUnsubscribePublishedFileResult);
        OnRemoteStorageDownloadUGCResultCallResult = Steamworks.CallResult<Steamworks.RemoteStorageDownloadUGCResult_t>.Create(OnRemoteStorageDownloadUGCResult);
        OnCreateItemResultCallResult = Steamworks.CallResult<Steamworks.CreateItemResult_t>.Create(OnCreateItemResult);
        OnSubmitItemUpdateResultCallResult = Steamworks.CallResult<Steamworks.SubmitItemUpdateResult_t>.Create(OnSubmitItemUpdateResult);
        OnSteamUGCQueryCompletedCallResult = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryCompleted);
        OnSteamAllUGCQueryCompletedCallResult = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryAllCompleted);
        OnSteamUserUGCQueryCompletedCallResult = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryUserCompleted);
        OnSteamAllUGCMyPublishedQueryCompletedCallResult = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(OnSteamUGCMyPublishedQueryAllCompleted);
        OnSteamFavouritedUGCQueryCompletedCallResult = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryFavouritesCompleted);
        OnAppDependenciesCallResult = Steamworks.CallResult<Steamworks.GetAppDependenciesResult_t>.Create(OnGetAppDependenciesCompleted);

        m_ItemInstalled = Steamworks.Callback<Steamworks.ItemInstalled_t>.Create(OnItemInstalled);
        m_DownloadItemResult = Steamworks.Callback<Steamworks.DownloadItemResult_t>.Create(OnDownloadItemResult);

        OnUserFavoriteItemsListChangedCallResult = Steamworks.CallResult<Steamworks.UserFavoriteItemsListChanged_t>.Create(OnUserFavoriteItemsListChanged);

        m_PersonaStateChange = Steamworks.Callback<Steamworks.PersonaStateChange_t>.Create(OnSteamPersonaStateChange);

        OnSetUserItemVoteResultCallResult = Steamworks.CallResult<Steamworks.SetUserItemVoteResult_t>.Create(OnSetUserItemVoteResult);
        OnGetUserItemVoteResultCallResult = Steamworks.CallResult<Steamworks.GetUserItemVoteResult_t>.Create(OnGetUserItemVoteResult);

        OnDeleteItemResultCallResult = Steamworks.CallResult<Steamworks.DeleteItemResult_t>.Create(OnDeleteItemResult);
#endif

        initalised = true;
    }

    //data used for publish and unpublish process
    class PublishableProgressData
    {
        public UGCUpdateHandle_t UGCUpdateHandle;
        public float progress;
    }
    class PublishMapProgressData : PublishableProgressData
    {
        public ScenarioGame scenarioGame;
        public ScenarioFile scenarioFile;
    }
    class PublishModProgressData : PublishableProgressData
    {
        public ModEntry modEntry;
    }
    public class UnpublishableProgressData
    {
        public UGCUpdateHandle_t UGCUpdateHandle;
        public float progress;
        public PublishedFileId_t publishedFileId;
    }
    public class UnpublishScenarioProgressData : UnpublishableProgressData
    {
        public ScenarioFile scenarioFile;
    }
    public class UnpublishModProgressData : UnpublishableProgressData
    {
        public ModEntry modEntry;
    }

    List<SteamUGCDetails_t> cachedPublishedDetails = new List<SteamUGCDetails_t>();
    public HashSet<PublishedFileId_t> publishedFieldHash = new HashSet<PublishedFileId_t>();

    List<SteamUGCDetails_t> cachedDetails = new List<SteamUGCDetails_t>();
    List<SteamUGCDetails_t> searchResultsDetails = new List<SteamUGCDetails_t>();
    List<SteamUGCDetails_t> favouritedDetails = new List<SteamUGCDetails_t>();

    uint searchResultsTotal = 0;

    List<PublishableProgressData> publishProgressList = new List<PublishableProgressData>();
    List<UnpublishableProgressData> unpublishProgressList = new List<UnpublishableProgressData>();

    Dictionary<PublishedFileId_t, Texture2D> previewImageDict = new Dictionary<PublishedFileId_t, Texture2D>();
    Dictionary<ulong, string> metadataDict = new Dictionary<ulong, string>();
    Dictionary<ulong, List<ulong>> itemChildrenDict = new Dictionary<ulong, List<ulong>>();
    Dictionary<ulong, ulong> subscriberCountDict = new Dictionary<ulong, ulong>();

    Queue<ulong> queuedPublishedFileIds = new Queue<ulong>();

#if UNITY_STANDALONE && !UNITY_EDITOR_OSX

    #region Callbacks and Callresult Section


    public static event Action<ScenarioFile, ScenarioGame, ulong, EResult, bool> onScenarioPublishComplete;
    public static event Action<ScenarioFile, ScenarioGame, ulong, EResult> onScenarioUnpublishComplete;

    public static event Action<ModEntry, ulong, EResult, bool> onModPublishComplete;
    public static event Action<ModEntry, ulong, EResult> onModUnpublishComplete;

    public static event Action<SteamUGCDetails_t> onDetailsUpdated;

    public static event Action onSearchCompleted;

    public static event Action<ulong> onQueryItemCompleted;

    public static event Action<ulong> onSubscribeEvent;
    public static event Action<ulong> onUnsubscribeEvent;
    public static event Action<ulong> onDownloadEvent;
    public static event Action<ulong> onInstallEvent;

    public static event Action onSceneriosUpdated;

    public static event Action<ulong, bool, bool> onSceneratioRated;

    public static event Action<PublishedFileId_t> onPreviewImageLoaded;

    public static event Action<ulong> onPersonaNameChange;
    public static event Action<ulong, int[]> onGetAppDependenciesCompleted;

    void Update()
    {
        for (int i = 0; i < publishProgressList.Count; i++)
        {
            PublishableProgressData data = publishProgressList[i];

            ulong punBytesProcessed;
            ulong punBytesTotal;

            SteamUGC.GetItemUpdateProgress(data.UGCUpdateHandle, out punBytesProcessed, out punBytesTotal);

            if (punBytesTotal > 0)
            {
                data.progress = (float)punBytesProcessed / (float)punBytesTotal;
            }

            publishProgressList[i] = data;
        }
    }

    public bool IsPublishing(ulong publishedFileId)
    {
        for (int i = 0; i < publishProgressList.Count; i++)
        {
            if (publishProgressList[i] is PublishMapProgressData data)
            {
                if (data.scenarioGame.workshopPublishedFileId == publishedFileId)
                {
                    return true;
                }
            }
        }
        return false;
    }
    public bool IsAnyPublishing()
    {
        return publishProgressList.Count > 0;
    }

    public float GetPublishProgress(ulong publishedFileId)
    {
        for (int i = 0; i < publishProgressList.Count; i++)
        {
            PublishableProgressData data = publishProgressList[i];
            if (data is PublishMapProgressData pData)
            {
                if (pData.scenarioGame.workshopPublishedFileId == publishedFileId)
                {
                    return data.progress;
                }
            }
        }
        return 0f;
    }

    public void UnpublishMap(ScenarioFile scenarioFile, ulong publishedFileId)
    {
        UnpublishMap(scenarioFile, new PublishedFileId_t(publishedFileId));
    }

    public void UnpublishMap(ScenarioFile scenarioFile, PublishedFileId_t publishedFileId)
    {
        UnpublishScenarioProgressData data = new UnpublishScenarioProgressData();
        data.scenarioFile = scenarioFile;
        data.publishedFileId = publishedFileId;

        unpublishProgressList.Add(data);

        SteamAPICall_t handle = SteamUGC.DeleteItem(publishedFileId);
        OnDeleteItemResultCallResult.Set(handle);
    }

    public void UnpublishMod(ModEntry modEntry, ulong publishedFileId)
    {
        UnpublishMod(modEntry, new PublishedFileId_t(publishedFileId));
    }

    public void UnpublishMod(ModEntry modEntry, PublishedFileId_t publishedFileId)
    {
        UnpublishModProgressData data = new UnpublishModProgressData();
        data.modEntry = modEntry;
        data.publishedFileId = publishedFileId;

        unpublishProgressList.Add(data);

        SteamAPICall_t handle = SteamUGC.DeleteItem(publishedFileId);
        OnDeleteItemResultCallResult.Set(handle);
    }

    void OnDeleteItemResult(DeleteItemResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("OnDeleteItemResult[" + 3417 + " - l] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId);

        ScenarioGame game = null;
        ScenarioFile file = null;

        for (int i = unpublishProgressList.Count - 1; i >= 0; i--)
        {
            if (unpublishProgressList[i] is UnpublishScenarioProgressData data)
            {
                if (data.publishedFileId == pCallback.m_nPublishedFileId)
                {
                    if (pCallback.m_eResult == EResult.k_EResultOK)
                    {
                        file = data.scenarioFile;
                        game = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(file);
                        game.workshopPublishedFileId = 0;
                        ResourceSingleton<ScenarioManager>.Instance.WriteSave(game);
                    }
                    unpublishProgressList.RemoveAt(i);
                    onScenarioUnpublishComplete?.Invoke(file, game, pCallback.m_nPublishedFileId.m_PublishedFileId, pCallback.m_eResult);

                    return;
                }
            }
            else if (unpublishProgressList[i] is UnpublishModProgressData modData)
            {
                if (modData.publishedFileId == pCallback.m_nPublishedFileId)
                {
                    if (pCallback.m_eResult == EResult.k_EResultOK)
                    {
                        modData.modEntry.OnUnpublish();
                    }
                    unpublishProgressList.RemoveAt(i);
                    onModUnpublishComplete?.Invoke(modData.modEntry, pCallback.m_nPublishedFileId.m_PublishedFileId, pCallback.m_eResult);
                    return;
                }
            }
        }
    }

    public void PublishMod(ModEntry modEntry, int visibility, string changeNote)
    {
        PublishModProgressData data = new PublishModProgressData();
        data.modEntry = modEntry;
        data.modEntry.workshopVisibility = (byte)visibility;

        Init();

        publishProgressList.Add(data);
        Debug.Log("-----------data.modEntry.workshopPublishedFileId:" + data.modEntry.workshopPublishedFileId);
        if (data.modEntry.workshopPublishedFileId == 0)
        {
            CreateItem();
        }
        else
        {
            StartModItemUpdate(changeNote, data);
        }
    }

    public void PublishMap(ScenarioFile scenarioFile, int visibility, string changeNote)
    {
        Debug.Log("----PublishMap - scenarioFile:" + scenarioFile + ", visibility:" + visibility.ToString());
        PublishMapProgressData data = new PublishMapProgressData();
        data.scenarioFile = scenarioFile;
        data.scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
        data.scenarioGame.workshopVisibility = (byte)visibility;

        Init();

        publishProgressList.Add(data);

        if (data.scenarioGame.workshopPublishedFileId == 0)
        {
            CreateItem();
        }
        else
        {
            StartScenarioItemUpdate(changeNote, data);
        }
    }


    public void CreateItem()
    {
        SteamAPICall_t handle = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
        OnCreateItemResultCallResult.Set(handle);

        print("SteamUGC.CreateItem(" + SteamUtils.GetAppID() + ", " + EWorkshopFileType.k_EWorkshopFileTypeCommunity + ") : " + handle);
    }

    //creates a publishable application workshop item
    void OnCreateItemResult(CreateItemResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 3403 + " - CreateItemResult] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
        PublishableProgressData progressData = publishProgressList[publishProgressList.Count - 1];
        // With no item created there is nothing to update: the publish ends with the failing result.
        if (pCallback.m_eResult != EResult.k_EResultOK)
        {
            publishProgressList.Remove(progressData);
            if (progressData is PublishMapProgressData failedData)
            {
                onScenarioPublishComplete?.Invoke(failedData.scenarioFile, failedData.scenarioGame, 0, pCallback.m_eResult, pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
            }
            else if (progressData is PublishModProgressData failedModData)
            {
                onModPublishComplete?.Invoke(failedModData.modEntry, 0, pCallback.m_eResult, pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
            }
            return;
        }
        if (progressData is PublishMapProgressData data)
        {
            data.scenarioGame.workshopPublishedFileId = pCallback.m_nPublishedFileId.m_PublishedFileId;

            StartScenarioItemUpdate(null, data);
        }
        else if (progressData is PublishModProgressData modData)
        {
            modData.modEntry.workshopPublishedFileId = pCallback.m_nPublishedFileId.m_PublishedFileId;

            string filePath = Path.Combine(modData.modEntry.GetDirectory(), "PublishedFileId.txt");
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            // Create the file and write its content
            using (FileStream fs = File.Create(filePath))
            {
                byte[] contentBytes = new UTF8Encoding(true
                    // Use BOM for compatibility
                    ).GetBytes(modData.modEntry.workshopPublishedFileId.ToString());
                fs.Write(contentBytes, 0, contentBytes.Length);
            }

            StartModItemUpdate(null, modData);
        }

    }
    void StartModItemUpdate(string changeNote, PublishModProgressData data)
    {
        PublishedFileId_t publishedFileId = new PublishedFileId_t(data.modEntry.workshopPublishedFileId);
        EItemState state = (EItemState)SteamUGC.GetItemState(publishedFileId);

        Debug.Log("StartitemUpdate - state:" + state.PrintFlags());

        //Item updates are started by calling StartItemUpdate to obtain an update handle.
        data.UGCUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), publishedFileId);

        print("SteamUGC.StartItemUpdate(" + SteamUtils.GetAppID() + ", " + publishedFileId + ") : " + data.UGCUpdateHandle);

        bool success1 = SteamUGC.SetItemTitle(data.UGCUpdateHandle, data.modEntry.metaData.title);
        print("SteamUGC.SetItemTitle(" + data.UGCUpdateHandle + ", \"" + data.modEntry.metaData.title + "\") : " + success1);

        bool success2 = SteamUGC.SetItemDescription(data.UGCUpdateHandle, data.modEntry.metaData.description);
        print("SteamUGC.SetItemDescription(" + data.UGCUpdateHandle + ", \"" + data.modEntry.metaData.description + "\") : " + success2);

        string tempPath = Path.GetFullPath(Path.Combine(ResourceSingleton<ScenarioManager>.Instance.GetWorkshopBaseDirectory(), "temp_preview.png"));
        byte[] bytes = (data.modEntry.thumbnail != null) ? data.modEntry.thumbnail.EncodeToPNG() : ResourceSingleton<GlobalAssetManager>.Instance.defaultModThumbnail.EncodeToPNG();
        File.WriteAllBytes(tempPath, bytes);

        bool success3 = SteamUGC.SetItemPreview(data.UGCUpdateHandle, tempPath);
        print("SteamUGC.SetItemPreview(" + data.UGCUpdateHandle + ", \"" + tempPath + "\") : " + success3);

        ERemoteStoragePublishedFileVisibility visibility = (ERemoteStoragePublishedFileVisibility)data.modEntry.workshopVisibility;
        bool success4 = SteamUGC.SetItemVisibility(data.UGCUpdateHandle, visibility);
        print("SteamUGC.setVisibilitySuccess(" + data.UGCUpdateHandle + ", \"" + visibility + "\") : " + success4);

        bool success5 = SteamUGC.SetItemTags(data.UGCUpdateHandle, data.modEntry.workshopTags);

        Debug.LogFormat("data.modEntry.workshopTags: {0} - success: {1}", data.modEntry.workshopTags.PrintList(), success5);
        Debug.LogFormat("data.modEntry.id: {0}", data.modEntry.id);
        string workshopModDirectory = ResourceSingleton<ScenarioManager>.Instance.GetWorkshopSaveDirectory(data.modEntry.id);
        if (Directory.Exists(workshopModDirectory))
        {
            string[] filesToDelete = Directory.GetFiles(workshopModDirectory, "*", SearchOption.AllDirectories);
            foreach (var fileToDelete in filesToDelete)
            {
                File.Delete(fileToDelete);
            }
        }

        Debug.LogFormat("dir: {0}", workshopModDirectory);
        var files = Directory.GetFiles(data.modEntry.GetDirectory());
        foreach (var file in files)
        {
            Debug.LogFormat("    file: {0}", file);
            File.Copy(file, Path.Combine(workshopModDirectory, Path.GetFileName(file)), true);
        }

        //set the metadata, core to the Workshop harvesting process
        string metadata = data.modEntry.GenerateWorkshopMetadata();
        bool success6 = SteamUGC.SetItemMetadata(data.UGCUpdateHandle, metadata);
        print("SteamUGC.SetItemMetadata(" + data.UGCUpdateHandle + ", " + metadata + ") : " + success6);

        bool success7 = SteamUGC.SetItemContent(data.UGCUpdateHandle, workshopModDirectory);
        print("SteamUGC.SetItemContent(" + data.UGCUpdateHandle + ", " + workshopModDirectory + ") : " + success7);

        SteamAPICall_t handle = SteamUGC.SubmitItemUpdate(data.UGCUpdateHandle, changeNote);
        OnSubmitItemUpdateResultCallResult.Set(handle);

        print("SteamUGC.SubmitItemUpdate(" + data.UGCUpdateHandle + ") : " + handle);

        publishProgressList[publishProgressList.Count - 1] = data;
    }

    void StartScenarioItemUpdate(string changeNote, PublishMapProgressData data)
    {
        data.scenarioGame.publishedTimestamp = DateTime.UtcNow;

        PublishedFileId_t publishedFileId = new PublishedFileId_t(data.scenarioGame.workshopPublishedFileId);
        EItemState state = (EItemState)SteamUGC.GetItemState(publishedFileId);

        Debug.Log("StartitemUpdate - state:" + state.PrintFlags());

        //Item updates are started by calling StartItemUpdate to obtain an update handle.
        data.UGCUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), publishedFileId);

        print("SteamUGC.StartItemUpdate(" + SteamUtils.GetAppID() + ", " + publishedFileId + ") : " + data.UGCUpdateHandle);

        bool success1 = SteamUGC.SetItemTitle(data.UGCUpdateHandle, data.scenarioGame.title);
        print("SteamUGC.SetItemTitle(" + data.UGCUpdateHandle + ", \"" + data.scenarioGame.title + "\") : " + success1);

        bool success2 = SteamUGC.SetItemDescription(data.UGCUpdateHandle, data.scenarioGame.description);
        print("SteamUGC.SetItemDescription(" + data.UGCUpdateHandle + ", \"" + data.scenarioGame.description + "\") : " + success2);

        string tempPath = Path.GetFullPath(Path.Combine(ResourceSingleton<ScenarioManager>.Instance.GetWorkshopBaseDirectory(), "temp_preview.png"));
        byte[] bytes = data.scenarioGame.thumbnail.EncodeToPNG();
        File.WriteAllBytes(tempPath, bytes);

        bool success3 = SteamUGC.SetItemPreview(data.UGCUpdateHandle, tempPath);
        print("SteamUGC.SetItemPreview(" + data.UGCUpdateHandle + ", \"" + tempPath + "\") : " + success3);

        ERemoteStoragePublishedFileVisibility visibility = (ERemoteStoragePublishedFileVisibility)data.scenarioGame.workshopVisibility;
        bool success4 = SteamUGC.SetItemVisibility(data.UGCUpdateHandle, visibility);
        print("SteamUGC.setVisibilitySuccess(" + data.UGCUpdateHandle + ", \"" + visibility + "\") : " + success4);

        bool success5 = SteamUGC.SetItemTags(data.UGCUpdateHandle, data.scenarioGame.workshopTags);
        print("SteamUGC.SetItemTags(" + data.UGCUpdateHandle + ", \"" + data.scenarioGame.workshopTags + "\") : " + success5);

        //copy scenario data files to save folder
        string workshopSaveFolder = ResourceSingleton<ScenarioManager>.Instance.GetWorkshopSaveDirectory(data.scenarioGame.filename, true);
        ResourceSingleton<ScenarioManager>.Instance.WriteSave(data.scenarioGame, true);

        //set the metadata, core to the Workshop harvesting process
        string metadata = data.scenarioGame.GenerateMetadata();
        bool success6 = SteamUGC.SetItemMetadata(data.UGCUpdateHandle, metadata);
        print("SteamUGC.SetItemMetadata(" + data.UGCUpdateHandle + ", " + metadata + ") : " + success6);

        //add required mods manually
        for (int i = 0; i < data.scenarioGame.scenarioData.requiredModIds.Count; i++)
        {
            var mod = ResourceSingleton<ModManager>.Instance.GetMod(data.scenarioGame.scenarioData.requiredModIds[i], 0, ModManager.MultiplayerMode.None);

            if (mod.type == ModEntry.Type.MapEmbedded)
            {
                string dataDirectory = mod.GetDirectory();

                DirectoryInfo dataInfo = Directory.CreateDirectory(Path.Combine(workshopSaveFolder, ModEntry.GetScenarioDataUniqueId(mod.id, ModEntry.Type.MapEmbedded)));
                foreach (var file in Directory.GetFiles(dataDirectory))
                {
                    File.Copy(file, Path.Combine(dataInfo.FullName, Path.GetFileName(file)));
                }
            }
        }

        bool success7 = SteamUGC.SetItemContent(data.UGCUpdateHandle, workshopSaveFolder);
        print("SteamUGC.SetItemContent(" + data.UGCUpdateHandle + ", " + workshopSaveFolder + ") : " + success7);

        SteamAPICall_t handle = SteamUGC.SubmitItemUpdate(data.UGCUpdateHandle, changeNote);
        OnSubmitItemUpdateResultCallResult.Set(handle);

        print("SteamUGC.SubmitItemUpdate(" + data.UGCUpdateHandle + ") : " + handle);

        if (data.scenarioGame.scenarioData.isDLC1Enabled)
        {
            SteamUGC.AddAppDependency(publishedFileId, new AppId_t(2784480u));
        }
        else
        {
            SteamUGC.RemoveAppDependency(publishedFileId, new AppId_t(2784480u));
        }

        foreach (var modId in data.scenarioGame.scenarioData.requiredModIds)
        {
            if (ModEntry.GetTypeFromScenarioDataUniqueId(modId) == ModEntry.Type.Workshop)
            {
                PublishedFileId_t depPublishedFileId = new PublishedFileId_t(ulong.Parse(ModEntry.GetIdFromScenarioDataUniqueId(modId)));
                handle = SteamUGC.AddDependency(publishedFileId, depPublishedFileId);

                print("SteamUGC.AddDependency(" + publishedFileId + ", " + depPublishedFileId + ") : " + handle);
            }
        }

        publishProgressList[publishProgressList.Count - 1] = data;
    }

    //SubmitItemUpdate() has an async callback. If the user does not have Workshop EULA acceptance recorded, then the user will be sent to a web dialog for EULA acceptance.
    void OnSubmitItemUpdateResult(SubmitItemUpdateResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 3404 + " - SubmitItemUpdateResult] - " + pCallback.m_eResult + " -- " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement + " -- " + pCallback.m_nPublishedFileId);
        ScenarioGame updatedScenarioGame = null;
        ScenarioFile updatedScenarioFile = null;
        ModEntry updatedModEntry = null;
        for (int i = publishProgressList.Count - 1; i >= 0; i--)
        {
            PublishableProgressData progressData = publishProgressList[i];
            if (progressData is PublishMapProgressData mapData)
            {
                if (pCallback.m_nPublishedFileId.m_PublishedFileId == mapData.scenarioGame.workshopPublishedFileId)
                {
                    updatedScenarioFile = mapData.scenarioFile;
                    updatedScenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(updatedScenarioFile);
                    updatedScenarioGame.publishedTimestamp = DateTime.UtcNow;
                    updatedScenarioGame.workshopPublishedFileId = pCallback.m_nPublishedFileId.m_PublishedFileId;
                    if(Game.instance != null && Game.instance.editorCurrentScenarioGame != null)
                    {
                        Game.instance.editorCurrentScenarioGame.workshopPublishedFileId = updatedScenarioGame.workshopPublishedFileId;
                    }
                    Debug.LogFormat("--- updatedScenarioGame.workshopPublishedFileId: {0}",updatedScenarioGame.workshopPublishedFileId);
                    ResourceSingleton<ScenarioManager>.Instance.WriteSave(updatedScenarioGame, true);

                    publishProgressList.RemoveAt(i);
                    break;
                }
            }
            else if (progressData is PublishModProgressData modData)
            {
                if (pCallback.m_nPublishedFileId.m_PublishedFileId == modData.modEntry.workshopPublishedFileId)
                {
                    updatedModEntry = modData.modEntry;

                    string filePath = Path.Combine(modData.modEntry.GetDirectory(), "PublishedFileId.txt");
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    // Create the file and write its content
                    using (FileStream fs = File.Create(filePath))
                    {
                        byte[] contentBytes = new UTF8Encoding(true
                            // Use BOM for compatibility
                            ).GetBytes(modData.modEntry.workshopPublishedFileId.ToString());
                        fs.Write(contentBytes, 0, contentBytes.Length);
                    }
                    publishProgressList.RemoveAt(i);

                    break;
                }
            }
        }

        publishedFieldHash.Add(pCallback.m_nPublishedFileId);

        if (updatedScenarioGame != null)
        {
            onScenarioPublishComplete?.Invoke(updatedScenarioFile, updatedScenarioGame, pCallback.m_nPublishedFileId.m_PublishedFileId, pCallback.m_eResult, pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
        }
        if (updatedModEntry != null)
        {
            updatedModEntry.RefreshPublishedState();
            onModPublishComplete?.Invoke(updatedModEntry, pCallback.m_nPublishedFileId.m_PublishedFileId, pCallback.m_eResult, pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
        }
    }

    public Texture2D GetPreviewImage(PublishedFileId_t publishedFileId)
    {
        if (previewImageDict.ContainsKey(publishedFileId))
        {
            return previewImageDict[publishedFileId];
        }
        return null;
    }

    public bool TryGetPreviewImage(PublishedFileId_t publishedFileId, out Texture2D tex2d)
    {
        previewImageDict.TryGetValue(publishedFileId, out tex2d);

        return tex2d != null;
    }

    public void QueryItem(ulong publishedFileId)
    {
        QueryItem(new PublishedFileId_t(publishedFileId));
    }

    public void QueryItem(PublishedFileId_t publishedFileId)
    {
        Debug.Log("QueryItem - publishedFileId:" + publishedFileId);
        Init();
        if (OnSteamUGCQueryCompletedCallResult.IsActive())
        {
            queuedPublishedFileIds.Enqueue(publishedFileId.m_PublishedFileId);
        }
        else
        {
            UGCQueryHandle_t handle = SteamUGC.CreateQueryUGCDetailsRequest(new PublishedFileId_t[] { publishedFileId }, 1);
            SteamUGC.SetReturnMetadata(handle, true);
            SteamUGC.SetAllowCachedResponse(handle, 10);
            SteamUGC.SetReturnLongDescription(handle, true);
            SteamUGC.SetReturnChildren(handle, true);

            activeQueryHandle = SteamUGC.SendQueryUGCRequest(handle);

            OnSteamUGCQueryCompletedCallResult.Set(activeQueryHandle);
        }
    }

    public void QueryItemPreview(PublishedFileId_t publishedFileId)
    {
        Debug.Log("QueryItemPreview - publishedFileId:" + publishedFileId);
        Init();
        // A query still in flight on the same call result would be dropped, so this one waits in
        // the queue; the full item query it runs then also loads the preview.
        if (OnSteamUGCQueryCompletedCallResult.IsActive())
        {
            queuedPublishedFileIds.Enqueue(publishedFileId.m_PublishedFileId);
            return;
        }

        SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(SteamUGC.CreateQueryUGCDetailsRequest(new PublishedFileId_t[] { publishedFileId }, 1));
        OnSteamUGCQueryCompletedCallResult.Set(apiCall);
    }



    void OnSteamUGCQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {
        SteamUGC.GetQueryUGCResult(pCallback.m_handle, 0, out SteamUGCDetails_t details);

        Debug.Log(details.m_nPublishedFileId + " -- " + details.m_eResult + " -- " + details.m_eFileType + " -- " + details.m_nCreatorAppID + " -- " + details.m_nConsumerAppID + " -- " +
            details.m_rgchTitle + " -- " + details.m_rgchDescription + " -- " + details.m_ulSteamIDOwner + " -- " + details.m_rtimeCreated + " -- " + details.m_rtimeUpdated + " -- " + details.m_rtimeAddedToUserList + " -- " + details.m_eVisibility + " -- "
            + details.m_bBanned + " -- " + details.m_bAcceptedForUse + " -- " + details.m_bTagsTruncated + " -- " + details.m_rgchTags +

            " -- " + details.m_hFile + " -- " + details.m_hPreviewFile + " -- " +
            details.m_pchFileName + " -- " + details.m_nFileSize + " -- " + details.m_nPreviewFileSize + " -- " +
            details.m_rgchURL + " -- " + details.m_unVotesUp + " -- " + details.m_unVotesDown + " -- " + details.m_flScore + " -- " + details.m_unNumChildren);

        SteamUGC.GetQueryUGCMetadata(pCallback.m_handle, 0, out string metadata, 2048);

        metadataDict[details.m_nPublishedFileId.m_PublishedFileId] = metadata;

        if (!previewImageDict.ContainsKey(details.m_nPublishedFileId))
        {
            if (SteamUGC.GetQueryUGCPreviewURL(pCallback.m_handle, 0, out string previewUrl, 256))
            {
                CoreManager.instance.StartCoroutine(DownloadPreviewImageCo(details.m_nPublishedFileId, previewUrl));
            }
        }

        PublishedFileId_t[] childrenIds = new PublishedFileId_t[20];

        SteamUGC.GetQueryUGCChildren(pCallback.m_handle, 0, childrenIds, 20);
        var childList = new List<ulong>();

        foreach (var child in childrenIds)
        {
            if (child.m_PublishedFileId != 0)
            {
                childList.Add(child.m_PublishedFileId);
            }
        }
        itemChildrenDict[details.m_nPublishedFileId.m_PublishedFileId] = childList;

        SteamUGC.ReleaseQueryUGCRequest(pCallback.m_handle);

        AddOrUpdateDetails(details);
        onQueryItemCompleted?.Invoke(details.m_nPublishedFileId.m_PublishedFileId);

        StartCoroutine(CheckQueuedQueryCo());
    }

    IEnumerator CheckQueuedQueryCo()
    {
        Debug.LogFormat("0 - IsActive:{0}", OnSteamUGCQueryCompletedCallResult.IsActive());
        yield return null;
        Debug.LogFormat("1 - IsActive:{0}", OnSteamUGCQueryCompletedCallResult.IsActive());

        if (queuedPublishedFileIds.Count > 0)
        {
            activeQueryHandle = default(SteamAPICall_t);
            ulong queuedPublishedFileId = queuedPublishedFileIds.Dequeue();
            QueryItem(queuedPublishedFileId);
        }
    }

    SteamAPICall_t activeQueryHandle;

    public IEnumerator DownloadPreviewImageCo(PublishedFileId_t fileId, string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            previewImageDict[fileId] = www.texture;
            PlayerPrefs.SetString(fileId.m_PublishedFileId.ToString(), url);
            PlayerPrefs.Save();

            onPreviewImageLoaded?.Invoke(fileId);
        }
        www.Dispose();
    }


    public void QueryCreatorItems(EUserUGCList listType, EUserUGCListSortOrder sortType, CSteamID userSteamID, uint pageIndex, string searchText, List<string> requiredTags, List<string> excludedTags)
    {
        Init();
        Debug.LogFormat("[Q] Input SteamID: {0}", userSteamID);
        Debug.LogFormat("[Q] AccountID: {0}", userSteamID.GetAccountID());
        Debug.LogFormat("[Q] Is valid: {0}", userSteamID.IsValid());

        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(userSteamID.GetAccountID(), listType, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, sortType, SteamUtils.GetAppID(), SteamUtils.GetAppID(), pageIndex);
        if (handle == UGCQueryHandle_t.Invalid)
        {
            Debug.LogError("[WORKSHOP] CreateQueryUserUGCRequest FAILED!");
            Debug.LogError("[WORKSHOP] Possible causes:");
            Debug.LogError("[WORKSHOP]   - listType invalid: " + listType);
            Debug.LogError("[WORKSHOP]   - sortType invalid: " + sortType);
            Debug.LogError("[WORKSHOP]   - pageIndex must be >= 1: " + pageIndex);
            return;
        }
        if (!string.IsNullOrEmpty(searchText))
        {
            SteamUGC.SetSearchText(handle, searchText);
        }
        if (requiredTags != null)
        {
            foreach (var tag in requiredTags)
            {
                SteamUGC.AddRequiredTag(handle, tag);
            }
        }
        if (excludedTags != null)
        {
            foreach (var tag in excludedTags)
            {
                SteamUGC.AddExcludedTag(handle, tag);
            }
        }

        SteamUGC.SetMatchAnyTag(handle, false);

        if (ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion < 1000)
        {
            SteamUGC.AddExcludedTag(handle, "Mod");
        }

        SteamUGC.SetReturnMetadata(handle, true);
        SteamUGC.SetAllowCachedResponse(handle, 1);
        SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(handle);
        OnSteamUserUGCQueryCompletedCallResult.Set(apiCall);
    }

    void OnSteamUGCQueryUserCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 3401 + " - OnSteamUGCQueryUserCompleted] - " + pCallback.m_handle + " -- " + pCallback.m_eResult + " -- " + pCallback.m_unNumResultsReturned + " -- " +
            pCallback.m_unTotalMatchingResults + " -- " + pCallback.m_bCachedData);
        searchResultsTotal = pCallback.m_unTotalMatchingResults;
        searchResultsDetails.Clear();
        for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
        {
            SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out SteamUGCDetails_t details);

            SteamUGC.GetQueryUGCMetadata(pCallback.m_handle, i, out string metadata, 2048);

            metadataDict[details.m_nPublishedFileId.m_PublishedFileId] = metadata;

            if (!previewImageDict.ContainsKey(details.m_nPublishedFileId))
            {
                if (SteamUGC.GetQueryUGCPreviewURL(pCallback.m_handle, i, out string previewUrl, 256))
                {
                    CoreManager.instance.StartCoroutine(DownloadPreviewImageCo(details.m_nPublishedFileId, previewUrl));
                }
            }

            searchResultsDetails.Add(details);
        }

        SteamUGC.ReleaseQueryUGCRequest(pCallback.m_handle);

        onSearchCompleted?.Invoke();
    }


    public void QueryAllItems(EUGCQuery queryType, uint pageIndex, string searchText, List<string> requiredTags, List<string> excludedTags)
    {
        Init();

        UGCQueryHandle_t handle = SteamUGC.CreateQueryAllUGCRequest(queryType, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, AppId_t.Invalid, SteamUtils.GetAppID(), pageIndex);
        if (!string.IsNullOrEmpty(searchText))
        {
            SteamUGC.SetSearchText(handle, searchText);
        }
        if (requiredTags != null)
        {
            foreach (var tag in requiredTags)
            {
                SteamUGC.AddRequiredTag(handle, tag);
            }
        }
        if (excludedTags != null)
        {
            foreach (var tag in excludedTags)
            {
                SteamUGC.AddExcludedTag(handle, tag);
            }
        }

        SteamUGC.SetMatchAnyTag(handle, false);

        if (ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion < 1000)
        {
            SteamUGC.AddExcludedTag(handle, "Mod");
        }

        SteamUGC.SetReturnMetadata(handle, true);
        SteamUGC.SetAllowCachedResponse(handle, 1);
        SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(handle);
        OnSteamAllUGCQueryCompletedCallResult.Set(apiCall);
    }

    void OnSteamUGCQueryAllCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 3401 + " - OnSteamUGCQueryAllCompleted] - " + pCallback.m_handle + " -- " + pCallback.m_eResult + " -- " + pCallback.m_unNumResultsReturned + " -- " +
            pCallback.m_unTotalMatchingResults + " -- " + pCallback.m_bCachedData);
        searchResultsTotal = pCallback.m_unTotalMatchingResults;
        searchResultsDetails.Clear();
        for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
        {
            SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out SteamUGCDetails_t details);

            SteamUGC.GetQueryUGCMetadata(pCallback.m_handle, i, out string metadata, 2048);

            metadataDict[details.m_nPublishedFileId.m_PublishedFileId] = metadata;

            if (!previewImageDict.ContainsKey(details.m_nPublishedFileId))
            {
                if (SteamUGC.GetQueryUGCPreviewURL(pCallback.m_handle, i, out string previewUrl, 256))
                {
                    CoreManager.instance.StartCoroutine(DownloadPreviewImageCo(details.m_nPublishedFileId, previewUrl));
                }
            }

            searchResultsDetails.Add(details);
        }

        SteamUGC.ReleaseQueryUGCRequest(pCallback.m_handle);

        onSearchCompleted?.Invoke();
    }

    void AddOrUpdateDetails(SteamUGCDetails_t details)
    {
        bool updated = false;
        for (int i = 0; i < cachedDetails.Count; i++)
        {
            if (cachedDetails[i].m_nPublishedFileId == details.m_nPublishedFileId)
            {
                cachedDetails[i] = details;
                updated = true;
                break;
            }
        }
        if (!updated)
        {
            cachedDetails.Add(details);
        }
        onDetailsUpdated?.Invoke(details);
    }

    public void QueryUserPublishedItems()
    {
        Init();

        cachedDetails.Clear();

        CSteamID steamId = SteamUser.GetSteamID();

        SteamAPICall_t handle = SteamUGC.SendQueryUGCRequest(SteamUGC.CreateQueryUserUGCRequest(steamId.GetAccountID(),
        EUserUGCList.k_EUserUGCList_Published, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc, AppId_t.Invalid, SteamUtils.GetAppID(), 1));

        OnSteamAllUGCMyPublishedQueryCompletedCallResult.Set(handle);
    }

    void OnSteamUGCMyPublishedQueryAllCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 3401 + " - OnSteamUGCMyPublishedQueryAllCompleted] - " + pCallback.m_handle + " -- " + pCallback.m_eResult + " -- " + pCallback.m_unNumResultsReturned + " -- " +
            pCallback.m_unTotalMatchingResults + " -- " + pCallback.m_bCachedData);

        publishedFieldHash.Clear();

        for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
        {
            if (SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out SteamUGCDetails_t details))
            {
                Debug.Log("---[" + i + "] - DEtails:" + details.m_nPublishedFileId + ", res:" + details.m_eResult);
                publishedFieldHash.Add(details.m_nPublishedFileId);
            }
        }
        SteamUGC.ReleaseQueryUGCRequest(pCallback.m_handle);

        Debug.Log("--------- my published:" + publishedFieldHash.Count);
    }

    public void QueryUserListType(EUserUGCList listType, uint pageIndex, List<string> requiredTags, List<string> excludedTags)
    {
        Init();

        cachedDetails.Clear();

        CSteamID steamId = SteamUser.GetSteamID();

        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(steamId.GetAccountID(),
        listType, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc, AppId_t.Invalid, SteamUtils.GetAppID(), pageIndex);
        if (requiredTags != null)
        {
            foreach (var tag in requiredTags)
            {
                SteamUGC.AddRequiredTag(handle, tag);
            }
        }
        if (excludedTags != null)
        {
            foreach (var tag in excludedTags)
            {
                SteamUGC.AddExcludedTag(handle, tag);
            }
        }

        SteamUGC.SetMatchAnyTag(handle, false);

        SteamUGC.SetReturnMetadata(handle, true);
        SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(handle);
        OnSteamAllUGCQueryCompletedCallResult.Set(apiCall);
    }


    public bool TryGetDetailExists(ulong publishedFileId, out SteamUGCDetails_t itemDetails)
    {
        itemDetails = new SteamUGCDetails_t();
        for (int i = 0; i < cachedDetails.Count; i++)
        {
            if (cachedDetails[i].m_nPublishedFileId.m_PublishedFileId == publishedFileId)
            {
                itemDetails = cachedDetails[i];
                return true;
            }
        }
        return false;
    }

    public void QueryFavourites()
    {
        Init();

        SteamAPICall_t apiHandle = SteamUGC.SendQueryUGCRequest(SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), EUserUGCList.k_EUserUGCList_Favorited, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc, AppId_t.Invalid, SteamUtils.GetAppID(), 1));
        OnSteamFavouritedUGCQueryCompletedCallResult.Set(apiHandle);
    }

    void OnSteamUGCQueryFavouritesCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {
        favouritedDetails.Clear();
        for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
        {
            SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out SteamUGCDetails_t details);
            favouritedDetails.Add(details);
        }
        SteamUGC.ReleaseQueryUGCRequest(pCallback.m_handle);
    }
    void OnGetAppDependenciesCompleted(GetAppDependenciesResult_t pCallback, bool bIOFailure)
    {
    }
    public bool IsFavourited(ulong publishedFileId)
    {
        for (int i = 0; i < favouritedDetails.Count; i++)
        {
            if (favouritedDetails[i].m_nPublishedFileId.m_PublishedFileId == publishedFileId)
            {
                return true;
            }
        }
        return false;
    }

    public SteamUGCDetails_t GetDetails(ulong publishedFileId)
    {
        for (int i = 0; i < cachedDetails.Count; i++)
        {
            if (cachedDetails[i].m_nPublishedFileId.m_PublishedFileId == publishedFileId)
            {
                return cachedDetails[i];
            }
        }
        return new SteamUGCDetails_t();
    }

    public bool TryGetDetails(ulong publishedFileId, out SteamUGCDetails_t res)
    {
        for (int i = 0; i < cachedDetails.Count; i++)
        {
            if (cachedDetails[i].m_nPublishedFileId.m_PublishedFileId == publishedFileId)
            {
                res = cachedDetails[i];
                return true;
            }
        }
        res = new SteamUGCDetails_t();
        return false;
    }

    public string GetMetadata(ulong publishedFileId)
    {
        if (metadataDict.TryGetValue(publishedFileId, out string res))
        {
            return res;
        }
        return null;
    }

    public bool TryGetMetadata(ulong publishedFileId, out string res)
    {
        metadataDict.TryGetValue(publishedFileId, out res);
        return !string.IsNullOrEmpty(res);
    }

    public bool TryGetChildren(ulong publishedFileId, out List<ulong> childrenIds)
    {
        itemChildrenDict.TryGetValue(publishedFileId, out childrenIds);
        return childrenIds != null && childrenIds.Count > 0;
    }

    public bool HasNextPage()
    {
        return searchResultsDetails.Count >= GetSearchResultsPerPage();
    }

    public List<SteamUGCDetails_t> GetSearchResults()
    {
        return searchResultsDetails;
    }

    public uint GetTotalSearchResultCount()
    {
        return searchResultsTotal;
    }

    public uint GetSearchResultsPerPage()
    {
        return 50;
    }

    public void SubscribeItem(ulong publishedFileId)
    {
        SteamAPICall_t handle = SteamUGC.SubscribeItem(new PublishedFileId_t(publishedFileId));
        OnRemoteStorageSubscribePublishedFileResultCallResult.Set(handle);

        print("SteamUGC.SubscribeItem(" + publishedFileId + ") : " + handle);
    }

    public void UnsubscribeItem(ulong publishedFileId)
    {
        SteamAPICall_t handle = SteamUGC.UnsubscribeItem(new PublishedFileId_t(publishedFileId));
        OnRemoteStorageUnsubscribePublishedFileResultCallResult.Set(handle);

        print("SteamUGC.UnsubscribeItem(" + publishedFileId + ") : " + handle);
    }


    void OnRemoteStorageSubscribePublishedFileResult(RemoteStorageSubscribePublishedFileResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 1313 + " - RemoteStorageSubscribePublishedFileResult] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId);
        onSubscribeEvent?.Invoke((ulong)pCallback.m_nPublishedFileId);
    }

    void OnRemoteStorageUnsubscribePublishedFileResult(RemoteStorageUnsubscribePublishedFileResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 1315 + " - RemoteStorageUnsubscribePublishedFileResult] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId);
        onUnsubscribeEvent?.Invoke((ulong)pCallback.m_nPublishedFileId);
    }


    void OnRemoteStorageDownloadUGCResult(RemoteStorageDownloadUGCResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 1317 + " - RemoteStorageDownloadUGCResult_t] bIOFailure:" + bIOFailure + " - " + pCallback.m_eResult + " -- " + pCallback.m_pchFileName + " -- " + pCallback.m_hFile.ToString()
        + " -- bytes:" + pCallback.m_nSizeInBytes);
    }

    public void StartDownload(ulong publishedFileId)
    {
        SteamUGC.DownloadItem(new PublishedFileId_t(publishedFileId), true);
    }

    public float CheckDownloadProgress(ulong publishedFileId)
    {
        SteamUGC.GetItemDownloadInfo(new PublishedFileId_t(publishedFileId), out ulong current, out ulong total);
        if (total == 0)
        {
            return 0f;
        }
        return (float)current / (float)total;
    }

    void OnItemInstalled(ItemInstalled_t pCallback)
    {
        Debug.Log("[" + 3405 + " - ItemInstalled] - " + pCallback.m_unAppID + " -- " + pCallback.m_nPublishedFileId);
        ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.Workshop);
        onInstallEvent?.Invoke(pCallback.m_nPublishedFileId.m_PublishedFileId);
        onSceneriosUpdated?.Invoke();
    }

    void OnDownloadItemResult(DownloadItemResult_t pCallback)
    {
        Debug.Log("[" + 3406 + " - DownloadItemResult] - " + pCallback.m_unAppID + " -- " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_eResult);
        ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.Workshop);
        onDownloadEvent?.Invoke(pCallback.m_nPublishedFileId.m_PublishedFileId);
        onSceneriosUpdated?.Invoke();
    }

    public string GetWorkshopFolder(ulong fileId)
    {
        return GetWorkshopFolder(new PublishedFileId_t(fileId));
    }

    public string GetWorkshopFolder(PublishedFileId_t fileId)
    {
        if (!SteamUGC.GetItemInstallInfo(fileId, out ulong sizeOnDisk, out string folder, 1024, out uint punTimeStamp))
        {
            return "";
        }

        return folder;
    }
    public struct InstalledFile
    {
        public string directory;
        public ulong publishedFileId;
    }
    public List<InstalledFile> GetInstalledSubscribedItemDirectories()
    {
        if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType != ProjectRomeSettings.PlatformType.Windows)
        {
            return new List<InstalledFile>();
        }

        if (!SteamManager.Initialized)
        {
            return new List<InstalledFile>();
        }

        uint subscribedItemCount = SteamUGC.GetNumSubscribedItems();
        PublishedFileId_t[] publishedFileIdArray = new PublishedFileId_t[subscribedItemCount];

        SteamUGC.GetSubscribedItems(publishedFileIdArray, (uint)publishedFileIdArray.Length);
        List<InstalledFile> directories = new List<InstalledFile>();

        for (int i = 0; i < subscribedItemCount; i++)
        {
            PublishedFileId_t subscribedItemId = publishedFileIdArray[i];

            //If state is k_EItemStateInstalled, then the item contents synced to this user for playing and would return information about that instance.
            if ((SteamUGC.GetItemState(subscribedItemId) & (uint)EItemState.k_EItemStateInstalled) > 0U)
            {
                ulong punSizeOnDisk;
                string installFolder = "";
                try
                {
                    var getInstallSuccess = SteamUGC.GetItemInstallInfo(subscribedItemId, out punSizeOnDisk, out installFolder, 1024, out var punTimeStamp);
                    Debug.LogFormat("getInstallSuccess: {0} - {1}", getInstallSuccess, subscribedItemId);

                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                }

                directories.Add(new InstalledFile { directory = installFolder, publishedFileId = subscribedItemId.m_PublishedFileId });
            }
        }

        return directories;
    }


    public bool DoesItemNeedUpdate(ulong publishedId)
    {
        return CheckItemState(publishedId, EItemState.k_EItemStateNeedsUpdate);
    }

    public bool CheckItemState(ulong publishedId, EItemState checkState)
    {
        uint state = SteamUGC.GetItemState(new PublishedFileId_t(publishedId));
        if (((EItemState)state).HasFlag(checkState))
        {
            return true;
        }
        return false;
    }

    public EItemState GetItemState(ulong publishedId)
    {
        return (EItemState)SteamUGC.GetItemState(new PublishedFileId_t(publishedId));
    }

    public void SetUserItemVote(ulong publishedFileId, bool voteUp)
    {
        SteamAPICall_t handle = SteamUGC.SetUserItemVote(new PublishedFileId_t(publishedFileId), voteUp);
        OnSetUserItemVoteResultCallResult.Set(handle);
    }

    public void GetUserItemVote(ulong publishedFileId)
    {
        SteamAPICall_t handle = SteamUGC.GetUserItemVote(new PublishedFileId_t(publishedFileId));
        OnGetUserItemVoteResultCallResult.Set(handle);
    }

    void OnSetUserItemVoteResult(SetUserItemVoteResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 3408 + " - SetUserItemVoteResult] - " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_eResult + " -- " + pCallback.m_bVoteUp);

    }

    void OnGetUserItemVoteResult(GetUserItemVoteResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + 3409 + " - GetUserItemVoteResult] - " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_eResult + " -- " + pCallback.m_bVotedUp + " -- " + pCallback.m_bVotedDown + " -- " + pCallback.m_bVoteSkipped);
        onSceneratioRated?.Invoke(pCallback.m_nPublishedFileId.m_PublishedFileId, pCallback.m_bVotedUp, pCallback.m_bVotedDown);
    }

    public static float GetVoteRating(SteamUGCDetails_t details)
    {
        uint totalVotes = details.m_unVotesUp + details.m_unVotesDown;
        if (totalVotes == 0)
        {
            return 0f;
        }

        return (float)details.m_unVotesUp / (float)totalVotes * 5;
    }

    public void SetFavourited(ulong publishedFileId, bool isOn)
    {
        if (IsFavourited(publishedFileId) && isOn)
        {
            return;
        }
        if (!IsFavourited(publishedFileId) && !isOn)
        {
            return;
        }

        SteamAPICall_t apiHandle;

        if (isOn)
        {
            apiHandle = SteamUGC.AddItemToFavorites(SteamUtils.GetAppID(), new PublishedFileId_t(publishedFileId));
        }
        else
        {
            apiHandle = SteamUGC.RemoveItemFromFavorites(SteamUtils.GetAppID(), new PublishedFileId_t(publishedFileId));
        }

        OnUserFavoriteItemsListChangedCallResult.Set(apiHandle);
    }

    void OnUserFavoriteItemsListChanged(UserFavoriteItemsListChanged_t pCallback, bool bIOFailure)
    {
        QueryFavourites();
    }

    void OnSteamPersonaStateChange(PersonaStateChange_t pCallback)
    {
        onPersonaNameChange?.Invoke(pCallback.m_ulSteamID);
    }

    #endregion
#endif
}
