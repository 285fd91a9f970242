// The stand-in for the central controller: the live-update hub under /signalr, the server side of
// the SignalR 2 wire protocol over long polling (negotiate, connect, start, poll, send, abort,
// ping). Hub "AcUnits" pushes "onUpdate" with a whole unit; its "refresh" pushes every unit.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;

namespace Controller
{
    public class Hub
    {
        readonly State state;
        readonly ConcurrentDictionary<string, Connection> connections = new();
        CancellationToken stopping;

        class Connection
        {
            public readonly List<JsonNode> Pending = new();
            public int Cursor;
            public TaskCompletionSource Arrived = new(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        public Hub(State state)
        {
            this.state = state;
        }

        public void Map(WebApplication app)
        {
            stopping = app.Lifetime.ApplicationStopping;
            // HubClient appends "/signalr" to the address and HubConnection its default "/signalr"
            // again, so the app asks under /signalr/signalr; both are served.
            Map(app.MapGroup("/signalr"));
            Map(app.MapGroup("/signalr/signalr"));
        }

        void Map(RouteGroupBuilder hub)
        {
            hub.AddEndpointFilter(async (context, next) =>
                Api.User(state, context.HttpContext) == null ? Results.Unauthorized() : await next(context));

            hub.Map("negotiate", (HttpRequest request) =>
            {
                var id = Guid.NewGuid().ToString();
                connections[id] = new Connection();
                return State.Json(new JsonObject
                {
                    ["Url"] = "/signalr",
                    ["ConnectionToken"] = id,
                    ["ConnectionId"] = id,
                    ["KeepAliveTimeout"] = 20.0,
                    ["DisconnectTimeout"] = 30.0,
                    ["ConnectionTimeout"] = 110.0,
                    ["TryWebSockets"] = false,
                    ["ProtocolVersion"] = request.Query["clientProtocol"].ToString(),
                    ["TransportConnectTimeout"] = 5.0,
                    ["LongPollDelay"] = 0.0,
                });
            });
            hub.Map("connect", (HttpRequest request) =>
            {
                // Only long polling is served; the client falls back to it.
                var connection = Find(request);
                if (connection == null || request.Query["transport"] != "longPolling")
                {
                    return Results.BadRequest();
                }
                return State.Json(new JsonObject { ["C"] = connection.Cursor.ToString(), ["S"] = 1, ["M"] = new JsonArray() });
            });
            hub.Map("reconnect", (HttpRequest request, CancellationToken aborted) => Poll(request, aborted));
            hub.Map("poll", (HttpRequest request, CancellationToken aborted) => Poll(request, aborted));
            hub.Map("start", () => State.Json(new JsonObject { ["Response"] = "started" }));
            hub.Map("ping", () => State.Json(new JsonObject { ["Response"] = "pong" }));
            hub.Map("send", async (HttpRequest request) =>
            {
                var connection = Find(request);
                // The body is form data ("data=<call>") sent without a Content-Type.
                var body = await new StreamReader(request.Body).ReadToEndAsync();
                var call = JsonNode.Parse(QueryHelpers.ParseQuery(body)["data"].ToString());
                if (connection == null)
                {
                    return Results.BadRequest();
                }
                if (!string.Equals((string)call["M"], "refresh", StringComparison.OrdinalIgnoreCase))
                {
                    return State.Json(new JsonObject { ["I"] = call["I"]?.ToString(), ["E"] = $"'{call["M"]}' method could not be resolved." });
                }
                JsonNode[] units;
                lock (state.Gate)
                {
                    units = state.AcUnits.Select(u => u.DeepClone()).ToArray();
                }
                foreach (var unit in units)
                {
                    Enqueue(connection, unit);
                }
                return State.Json(new JsonObject { ["I"] = call["I"]?.ToString() });
            });
            hub.Map("abort", (HttpRequest request) =>
            {
                if (connections.TryRemove(request.Query["connectionToken"].ToString(), out var connection))
                {
                    connection.Arrived.TrySetResult();
                }
                return Results.Ok();
            });
        }

        // Sends onUpdate with the unit to every connection.
        public void Push(JsonNode unit)
        {
            foreach (var connection in connections.Values)
            {
                Enqueue(connection, unit.DeepClone());
            }
        }

        Connection Find(HttpRequest request) =>
            connections.TryGetValue(request.Query["connectionToken"].ToString(), out var connection) ? connection : null;

        void Enqueue(Connection connection, JsonNode unit)
        {
            lock (connection)
            {
                connection.Pending.Add(new JsonObject { ["H"] = "AcUnits", ["M"] = "onUpdate", ["A"] = new JsonArray(unit) });
                connection.Arrived.TrySetResult();
            }
        }

        // Holds the request until a message is queued (or 20 s pass), then answers what is queued.
        async Task<IResult> Poll(HttpRequest request, CancellationToken aborted)
        {
            var connection = Find(request);
            if (connection == null)
            {
                return Results.BadRequest();
            }
            using var cancel = CancellationTokenSource.CreateLinkedTokenSource(stopping, aborted);
            try
            {
                await connection.Arrived.Task.WaitAsync(TimeSpan.FromSeconds(20), cancel.Token);
            }
            catch (TimeoutException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            lock (connection)
            {
                var messages = new JsonArray(connection.Pending.ToArray());
                connection.Pending.Clear();
                if (connection.Arrived.Task.IsCompleted)
                {
                    connection.Arrived = new(TaskCreationOptions.RunContinuationsAsynchronously);
                }
                if (messages.Count > 0)
                {
                    connection.Cursor++;
                }
                return State.Json(new JsonObject { ["C"] = connection.Cursor.ToString(), ["M"] = messages });
            }
        }
    }
}
