// Part of the stand-in for the game's servers: what the client sends after a store purchase
// (casino API, port 80, /api/v1). GET and POST are both accepted; authToken = tokC. Failures are
// HTTP 200 with {success:false, code, cause}. The product list itself (GET payments/) is served by
// CasinoRoutes from ServerState.StoreProducts / VipProducts.
//
//   POST gifts/send_chips     with id = a store or VIP product id (or code): a purchase for
//                             user_id ("" = the buyer). Credits the receiver with the product's
//                             chips (a VIP pack also raises the receiver's VIP level), pushes
//                             NotificationEvent balance_update to the receiver (with the buyer as
//                             sender when it is someone else), then vip_update for a VIP pack,
//                             keeps a ServerState.Purchases entry → SendChipsResponce {success,
//                             receiver{id,name,photo,online}, amount, friend, id (request id)}.
//                             Without id (free chips to a player, another job): answered by
//                             ServerState.SendFreeChips when a route file sets it, else an error.
//   POST payments/validate/   details, product, order_id, request_id, platform, currency, value:
//                             marks the purchase of request_id validated (a request id that is
//                             not the user's → success:false) → {success, type: "chips"|"vip"}
using System.Collections.Concurrent;

namespace Server;

/// <summary>One purchase reported by send_chips, and what payments/validate/ later said of it.</summary>
public class PurchaseRecord
{
    public int Id;
    public int BuyerId;
    public int ReceiverId;
    public string ProductId;
    public decimal Amount;
    public int Vip;
    public DateTime Time;
    public bool Validated;
    public string OrderId;
    public string Details;
    public string Platform;
    public string Currency;
    public string Value;
}

public partial class ServerState
{
    /// <summary>Purchases reported by /api/v1/gifts/send_chips, by request id.</summary>
    public ConcurrentDictionary<int, PurchaseRecord> Purchases = new();
    int lastPurchaseId;

    /// <summary>Answer to send_chips without a product id (free chips to a player): (sender,
    /// request parameters) → answer. Set by the route file that serves that job; null = not
    /// served.</summary>
    public Func<User, Dictionary<string, string>, IResult> SendFreeChips;

    internal int NextPurchaseId() => Interlocked.Increment(ref lastPurchaseId);
}

public static class PaymentRoutes
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapMethods("/api/v1/gifts/send_chips", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            string productId = ServerState.Get(p, "id");
            if (string.IsNullOrEmpty(productId))
                return state.SendFreeChips != null ? state.SendFreeChips(u, p) : ServerState.Error(400, "id (the product) is required");

            var product = state.StoreProducts.Concat(state.VipProducts).FirstOrDefault(x => x.Id == productId || x.Code == productId);
            if (product == null) return ServerState.Error(404, "No such product: " + productId);

            User receiver = u;
            string to = ServerState.Get(p, "user_id");
            if (!string.IsNullOrEmpty(to))
            {
                receiver = int.TryParse(to, out int id) ? state.FindUser(id) : null;
                if (receiver == null) return ServerState.Error(404, "No such user: " + to);
            }

            var purchase = new PurchaseRecord
            {
                Id = state.NextPurchaseId(),
                BuyerId = u.Id,
                ReceiverId = receiver.Id,
                ProductId = product.Id,
                Amount = product.Amount,
                Vip = product.Vip,
                Time = DateTime.UtcNow,
            };
            decimal balance;
            lock (state.Sync)
            {
                receiver.Balance += product.Amount;
                if (product.Vip > receiver.Vip) receiver.Vip = product.Vip;
                balance = receiver.Balance;
                state.Purchases[purchase.Id] = purchase;
            }

            bool friend = receiver != u;
            state.PushPlayer(receiver, "NotificationEvent", new
            {
                type = "balance_update",
                playerId = receiver.Id,
                details = new
                {
                    id = purchase.Id.ToString(),
                    amount = product.Amount,
                    why = "purchase",
                    sender = friend ? state.PersonOf(u) : null,
                    balance,
                },
            });
            if (product.Vip > 0)
                state.PushPlayer(receiver, "NotificationEvent", new
                {
                    type = "vip_update",
                    playerId = receiver.Id,
                    details = new
                    {
                        id = purchase.Id.ToString(),
                        vip = receiver.Vip.ToString(),
                        vipLeft = product.Days.ToString(),
                        buyer = state.PersonOf(u),
                    },
                });

            return ServerState.Json(new
            {
                success = true,
                receiver = state.PersonOf(receiver),
                amount = product.Amount,
                friend = friend ? receiver.Id.ToString() : "",
                id = purchase.Id.ToString(),
            });
        });

        app.MapMethods("/api/v1/payments/validate/", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            if (!int.TryParse(ServerState.Get(p, "request_id"), out int requestId)
                || !state.Purchases.TryGetValue(requestId, out var purchase) || purchase.BuyerId != u.Id)
                return ServerState.Error(404, "No such purchase: " + ServerState.Get(p, "request_id"));
            lock (state.Sync)
            {
                purchase.Validated = true;
                purchase.OrderId = ServerState.Get(p, "order_id") ?? "";
                purchase.Details = ServerState.Get(p, "details") ?? "";
                purchase.Platform = ServerState.Get(p, "platform") ?? "";
                purchase.Currency = ServerState.Get(p, "currency") ?? "";
                purchase.Value = ServerState.Get(p, "value") ?? "";
            }
            return ServerState.Json(new { success = true, type = purchase.Vip > 0 ? "vip" : "chips" });
        });
    }
}
