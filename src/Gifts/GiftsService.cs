/*
 * Holds the gift list, starting from the saved copy. If the back end is connected, that list is
 * replaced with the one the back end returns. For each returned gift, a previously downloaded
 * image file is reused when its image code matches and the file still exists, and the other images
 * are downloaded. OnGiftsLoaded is raised once every download callback has arrived, or at once
 * when nothing needs downloading. Save persists the current list, and OrderGift passes orders
 * straight to the back end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using strange.extensions.context.api;
using CyneRen.Integration;
using CyneRen.PersistentData;
using CyneRen.Utility;

namespace CyneRen.Gifts
{
  public class GiftsService : IGiftsService
  {
    private const string GiftsKey = "Gifts";


    private readonly IPersistentDataSystem persistentDataSystem;
    private readonly IBackEndClient backEndClient;
    private readonly IRoutineRunner routineRunner;


    public GiftsService(IPersistentDataSystem persistentDataSystem, IBackEndClient backEndClient, IRoutineRunner routineRunner)
    {
      this.persistentDataSystem = persistentDataSystem;
      this.backEndClient = backEndClient;
      this.routineRunner = routineRunner;

      GiftCollection giftCollection = this.persistentDataSystem.DataExists(GiftsKey, true) ? this.persistentDataSystem.Load<GiftCollection>(GiftsKey, true) : null;
      // The saved array is copied into a list so it can later be searched with Find.
      Gifts = giftCollection != null ? giftCollection.Gifts.ToList() : new List<Gift>();

      // Without a connection the saved list stays in use and OnGiftsLoaded is not raised.
      LoadGiftsFromBackend();
    }

    private void LoadGiftsFromBackend()
    {
      if (backEndClient.IsConnected)
      {
        backEndClient.GetGiftList(OnGiftListReceived);
      }
    }

    private void OnGiftListReceived(List<Gift> giftList)
    {
      List<string> giftImagesToDownload = new List<string>();

      foreach (Gift gift in giftList)
      {
        bool imageMissing = true;

        Gift existingGift = Gifts.Find(g => g.Code == gift.Code);
        // A cached image is reused only when the gift already existed, its image code is unchanged
        // and the recorded file is still on disk.
        if (existingGift != null && 
          existingGift.ImageCode == gift.ImageCode && 
          existingGift.ImageFile != string.Empty && 
          File.Exists(existingGift.ImageFile))
        {
          gift.ImageFile = existingGift.ImageFile;
          imageMissing = false;
        }

        if (imageMissing)
        {
          giftImagesToDownload.Add(gift.ImageCode);
        }
      }

      // The list is replaced before downloading, so download callbacks update gifts in the new
      // list.
      Gifts = giftList;

      if (giftImagesToDownload.Count > 0)
      {
        DownloadGiftImages(giftImagesToDownload, LoadGiftListComplete);
      }
      else
      {
        LoadGiftListComplete();
      }
    }

    private void DownloadGiftImages(List<string> giftImagesToDownload, Action onComplete)
    {
      // Counter shared by every download callback and decremented on failure too; for example,
      // with 3 images of which one fails, it goes 3, 2, 1, 0 and onComplete runs once.
      int imageCount = giftImagesToDownload.Count;
      foreach (string giftImageToDownload in giftImagesToDownload)
      {
        backEndClient.GetGiftImageUrl(giftImageToDownload, (code, url) => 
        {
          // The query string is dropped before taking the file name, so a URL ending in
          // a.png?token=x is saved as a.png under persistentDataPath.
          string imageFile = Application.persistentDataPath + '/' + Path.GetFileName(url.Split('?')[0]);
          routineRunner.StartCoroutine(FileUtility.DownloadFile(code, url, imageFile, (downloadId, downloadSuccessful) => 
          {
            if (downloadSuccessful)
            {
              // Only the first gift with this image code gets the file path.
              Gift gift = Gifts.Find(g => g.ImageCode == downloadId);
              if (gift != null)
              {
                gift.ImageFile = imageFile;
              }
            }
            imageCount--;

            if (imageCount == 0 && onComplete != null)
            {
              onComplete();
            }
          }));
        });
      }
    }

    private void LoadGiftListComplete()
    {
      if (OnGiftsLoaded != null)
      {
        OnGiftsLoaded();
      }
    }

    public List<Gift> Gifts { get; private set; }

    public event Action OnGiftsLoaded;


    public void OrderGift(GiftOrder order, Action<GiftOrderResult> onOrderResult)
    {
      backEndClient.OrderGift(order, onOrderResult);
    }


    public void Save()
    {
      persistentDataSystem.Save(GiftsKey, new GiftCollection { Gifts = Gifts.ToArray() }, true);
    }
  }

  /// <summary>
  /// Wraps the array in an object so the whole list is saved and loaded as one value under
  /// GiftsKey.
  /// </summary>
  [System.Serializable]
  public class GiftCollection
  {
    public Gift[] Gifts;
  }
}
