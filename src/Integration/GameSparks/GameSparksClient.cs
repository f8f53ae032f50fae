/*
 * The game's client of its hosted back end: asks it, by events, for the gift catalogue, for the
 * URL of a gift image and to place a gift order, and turns its answers into Gift and
 * GiftOrderResult objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using CyneRen.Gifts;
using CyneRen.Player;

namespace CyneRen.Integration.GameSparks
{
  public class GameSparksClient : IBackEndClient
  {
    public GameSparksClient() { }


    public bool IsConnected
    {
      get { return GS.Available; }
    }


    public void GetGiftList(Action<List<Gift>> onGiftListReceived)
    {
      new LogEventRequest().SetEventKey("LIST_GIFTS").Send(response =>
      {
        // A failed list is not passed on, so the caller keeps the gifts it has.
        if (response.HasErrors)
        {
          Debug.LogError("The gift list could not be loaded: " + ErrorMessage(response));
          return;
        }

        List<Gift> gifts = response.ScriptData.GetGSDataList("gifts").Select(data => new Gift
        {
          Code = data.GetString("code"),
          Name = data.GetString("name"),
          Description = data.GetString("description"),
          ImageCode = data.GetString("imageCode"),
          ImageFile = string.Empty,
          PointCost = data.GetInt("pointCost") ?? 0,
          PurchasePeriod = data.GetInt("purchasePeriod") ?? 0
        }).ToList();

        onGiftListReceived(gifts);
      });
    }


    public void GetGiftImageUrl(string imageCode, Action<string, string> onImageUrlReceived)
    {
      new LogEventRequest().SetEventKey("GET_GIFT_IMAGE_URL").SetEventAttribute("IMAGE_CODE", imageCode).Send(response =>
      {
        // An unknown image still answers, with an empty URL whose download fails, so a caller
        // waiting for every image hears of each one.
        if (response.HasErrors)
        {
          Debug.LogError("The URL of gift image " + imageCode + " could not be got: " + ErrorMessage(response));
          onImageUrlReceived(imageCode, string.Empty);
          return;
        }

        onImageUrlReceived(imageCode, response.ScriptData.GetString("url"));
      });
    }


    public void OrderGift(GiftOrder order, Action<GiftOrderResult> onOrderResult)
    {
      PlayerInfo playerInfo = order.PlayerInfo ?? new PlayerInfo();
      new LogEventRequest().SetEventKey("ORDER_GIFT")
        .SetEventAttribute("GIFT_CODE", order.GiftCode)
        .SetEventAttribute("NAME", playerInfo.Name)
        .SetEventAttribute("EMAIL", playerInfo.Email)
        .SetEventAttribute("PHONE", playerInfo.Phone)
        .SetEventAttribute("ADDRESS", playerInfo.Address)
        .Send(response =>
        {
          onOrderResult(new GiftOrderResult
          {
            GiftCode = order.GiftCode,
            OrderSuccessful = !response.HasErrors,
            ResultMessage = response.HasErrors ? ErrorMessage(response) : response.ScriptData.GetString("message")
          });
        });
    }


    private static string ErrorMessage(LogEventResponse response)
    {
      return string.Join(" ", response.Errors.Keys.Select(key => response.Errors.GetString(key)));
    }
  }
}
