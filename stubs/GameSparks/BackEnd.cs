/*
 * Stands in for the game's back end (a hosted game-backend service, not rebuilt here) and its
 * client SDK: the back end's event scripts, run in process. LIST_GIFTS serves the gift catalogue
 * from Data/gifts.json beside the program, GET_GIFT_IMAGE_URL answers an image code with the file
 * URL of Data/images/<code>.png, and ORDER_GIFT checks the gift code and the player's details and
 * records each accepted order in gift-orders.json under Application.persistentDataPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GameSparks.Api.Responses;

namespace GameSparks.Core
{
    internal static class BackEnd
    {
        private const string OrdersFileName = "gift-orders.json";

        private static string DataFolder
        {
            get { return Path.Combine(System.AppContext.BaseDirectory, "GameSparks", "Data"); }
        }

        private static string CatalogueFile
        {
            get { return Path.Combine(DataFolder, "gifts.json"); }
        }

        public static bool CatalogueExists
        {
            get { return File.Exists(CatalogueFile); }
        }

        public static LogEventResponse Handle(string eventKey, Dictionary<string, string> attributes)
        {
            try
            {
                switch (eventKey)
                {
                    case "LIST_GIFTS":
                        return ListGifts();
                    case "GET_GIFT_IMAGE_URL":
                        return GetGiftImageUrl(Attribute(attributes, "IMAGE_CODE"));
                    case "ORDER_GIFT":
                        return OrderGift(attributes);
                    default:
                        return Error("eventKey", "The back end has no event '" + eventKey + "'.");
                }
            }
            catch (Exception e)
            {
                return Error("backEnd", "The back end failed: " + e.Message);
            }
        }

        private static LogEventResponse ListGifts()
        {
            List<GSData> gifts = new List<GSData>();
            foreach (JsonNode gift in ReadCatalogue())
            {
                gifts.Add(new GSData()
                    .Add("code", (string)gift["code"])
                    .Add("name", (string)gift["name"])
                    .Add("description", (string)gift["description"])
                    .Add("imageCode", (string)gift["imageCode"])
                    .Add("pointCost", (int)gift["pointCost"])
                    .Add("purchasePeriod", (int)gift["purchasePeriod"]));
            }
            return Success(new GSData().Add("gifts", gifts));
        }

        private static LogEventResponse GetGiftImageUrl(string imageCode)
        {
            // Only plain codes name a file, so a code cannot reach outside the images folder.
            string imageFile = imageCode != null && Regex.IsMatch(imageCode, "^[A-Za-z0-9_-]+$")
                ? Path.Combine(DataFolder, "images", imageCode + ".png")
                : null;
            if (imageFile == null || !File.Exists(imageFile))
            {
                return Error("imageCode", "No gift image has the code '" + imageCode + "'.");
            }
            return Success(new GSData().Add("url", new Uri(imageFile).AbsoluteUri));
        }

        private static LogEventResponse OrderGift(Dictionary<string, string> attributes)
        {
            string giftCode = Attribute(attributes, "GIFT_CODE");
            string name = Attribute(attributes, "NAME");
            string email = Attribute(attributes, "EMAIL");
            string phone = Attribute(attributes, "PHONE");
            string address = Attribute(attributes, "ADDRESS");

            JsonNode gift = null;
            foreach (JsonNode catalogueGift in ReadCatalogue())
            {
                if (gift == null && (string)catalogueGift["code"] == giftCode)
                {
                    gift = catalogueGift;
                }
            }

            // The player's details are checked by the rules of the game's PlayerInfo.IsValid: a
            // null or empty name, phone or address is missing, and the e-mail must be an address.
            GSData errors = new GSData();
            if (gift == null)
            {
                errors.Add("giftCode", "No gift has the code '" + giftCode + "'.");
            }
            if (string.IsNullOrEmpty(name))
            {
                errors.Add("name", "The name is missing.");
            }
            if (!IsEmailAddress(email))
            {
                errors.Add("email", "The e-mail address is missing or not valid.");
            }
            if (string.IsNullOrEmpty(phone))
            {
                errors.Add("phone", "The phone number is missing.");
            }
            if (string.IsNullOrEmpty(address))
            {
                errors.Add("address", "The address is missing.");
            }
            if (errors.Keys.Any())
            {
                return new LogEventResponse(null, errors);
            }

            string ordersFile = Path.Combine(UnityEngine.Application.persistentDataPath, OrdersFileName);
            JsonArray orders = File.Exists(ordersFile) ? JsonNode.Parse(File.ReadAllText(ordersFile)).AsArray() : new JsonArray();
            int orderNumber = orders.Count + 1;
            orders.Add(new JsonObject
            {
                ["orderNumber"] = orderNumber,
                ["giftCode"] = giftCode,
                ["pointCost"] = (int)gift["pointCost"],
                ["name"] = name,
                ["email"] = email,
                ["phone"] = phone,
                ["address"] = address,
                ["orderedAt"] = DateTime.UtcNow.ToString("o")
            });
            File.WriteAllText(ordersFile, orders.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));

            return Success(new GSData().Add("message",
                "Order " + orderNumber + " is placed: " + (string)gift["name"] + " will be sent to " + name + " at " + address + "."));
        }

        private static JsonArray ReadCatalogue()
        {
            return JsonNode.Parse(File.ReadAllText(CatalogueFile))["gifts"].AsArray();
        }

        private static bool IsEmailAddress(string email)
        {
            try
            {
                new MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string Attribute(Dictionary<string, string> attributes, string key)
        {
            string value;
            return attributes.TryGetValue(key, out value) ? value : null;
        }

        private static LogEventResponse Success(GSData scriptData)
        {
            return new LogEventResponse(scriptData, null);
        }

        private static LogEventResponse Error(string key, string message)
        {
            return new LogEventResponse(null, new GSData().Add(key, message));
        }
    }
}
