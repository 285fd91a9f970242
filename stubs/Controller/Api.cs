// The stand-in for the central controller: the token request, the REST resources under /api/v1/
// and the update server's two pages, answered from the in-memory State.
using System.Text;
using System.Text.Json.Nodes;

namespace Controller
{
    public static class Api
    {
        public static void Map(WebApplication app, State state, Hub hub, Func<string> baseUri)
        {
            app.MapPost("/Token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                lock (state.Gate)
                {
                    var user = state.Users.OfType<JsonObject>().FirstOrDefault(u =>
                        (string)u["username"] == form["username"] && (string)u["password"] == form["password"]);
                    if (form["grant_type"] != "password" || user == null)
                    {
                        return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
                    }
                    var token = Guid.NewGuid().ToString("N");
                    state.Tokens[token] = user;
                    return Results.Json(new
                    {
                        access_token = token,
                        token_type = "bearer",
                        id = (string)user["id"],
                        roles = (int)user["level"],
                        version = state.Version,
                        building = state.Building,
                        machine_id = state.MachineId,
                    });
                }
            });

            var api = app.MapGroup("/api/v1");
            api.AddEndpointFilter(async (context, next) =>
                User(state, context.HttpContext) == null ? Results.Unauthorized() : await next(context));

            api.MapGet("AcMaps", (HttpContext context) => Locked(state, () => Allowed(state, context, state.AcMaps)));
            api.MapGet("AcUnits", (HttpContext context) => Locked(state, () => Allowed(state, context, state.AcUnits)));
            api.MapGet("AcUnits/{id}", (string id) => Locked(state, () => State.Find(state.AcUnits, "id", id)));
            api.MapPut("AcUnits/{id}", async (string id, HttpRequest request) =>
            {
                var body = await State.ReadBody(request);
                JsonNode unit;
                lock (state.Gate)
                {
                    var stored = State.Find(state.AcUnits, "id", id);
                    if (stored == null)
                    {
                        return Results.NotFound();
                    }
                    body.Remove("id");
                    if (Take(body, "filterSignReset"))
                    {
                        stored["filterSign"] = false;
                    }
                    if (Take(body, "alarmReset"))
                    {
                        stored.Remove("alarm");
                        stored.Remove("alarmCode");
                    }
                    State.Merge(stored, body);
                    unit = stored.DeepClone();
                }
                hub.Push(unit);
                return State.Json(unit);
            });

            api.MapGet("Histories", () => Locked(state, () => state.Histories));
            api.MapDelete("Histories/{no:int}", (int no) =>
                Locked(state, () => { state.Histories.RemoveAll(h => no == -1 || (int)h["no"] == no); return new JsonObject(); }));

            api.MapGet("MailLists", () => Locked(state, () => state.MailLists));
            api.MapPost("MailLists", async (HttpRequest request) => Add(state, state.MailLists, await State.ReadBody(request)));
            api.MapPut("MailLists", async (HttpRequest request) =>
            {
                var body = await State.ReadBody(request);
                var id = body["id"]?.ToString();
                bool known;
                lock (state.Gate)
                {
                    known = State.Find(state.MailLists, "id", id) != null;
                }
                return known ? Change(state, state.MailLists, id, body) : Add(state, state.MailLists, body);
            });
            api.MapPut("MailLists/{id}", async (string id, HttpRequest request) => Change(state, state.MailLists, id, await State.ReadBody(request)));
            api.MapDelete("MailLists/{id}", (string id) => Remove(state, state.MailLists, id));

            api.MapGet("Clocks", () => Locked(state, () => new JsonObject { ["now"] = state.Now.ToString("s") }));
            api.MapPut("Clocks", async (HttpRequest request) =>
            {
                var body = await State.ReadBody(request);
                return Locked(state, () =>
                {
                    state.SetClock(body["now"].GetValue<DateTime>());
                    return new JsonObject { ["now"] = state.Now.ToString("s") };
                });
            });

            api.MapGet("OutOptions", () => Locked(state, () => state.OutOption));
            api.MapPut("OutOptions", async (HttpRequest request) =>
            {
                var body = await State.ReadBody(request);
                return Locked(state, () => { State.Merge(state.OutOption, body); return state.OutOption; });
            });

            api.MapGet("Users", () => Locked(state, () => state.Users));
            api.MapPost("Users", async (HttpRequest request) =>
            {
                var body = await State.ReadBody(request);
                if (body["id"] == null || (string)body["id"] == Guid.Empty.ToString())
                {
                    body["id"] = Guid.NewGuid().ToString();
                }
                body["accesses"] ??= new JsonArray();
                return Locked(state, () => { state.Users.Add(body); return body; });
            });
            api.MapPut("Users/{id}", async (string id, HttpRequest request) => Change(state, state.Users, id, await State.ReadBody(request)));
            api.MapDelete("Users/{id}", (string id) => Remove(state, state.Users, id));

            api.MapGet("MasterSchedules", () => Locked(state, () => state.MasterSchedules));
            api.MapPost("MasterSchedules", async (HttpRequest request) =>
            {
                var body = Schedule(await State.ReadBody(request));
                return Locked(state, () =>
                {
                    body["id"] = State.NextId(state.MasterSchedules);
                    state.MasterSchedules.Add(body);
                    return body;
                });
            });
            api.MapPut("MasterSchedules/{id:int}", async (int id, HttpRequest request) =>
            {
                var body = Schedule(await State.ReadBody(request));
                body["id"] = id;
                return Locked(state, () =>
                {
                    var stored = State.Find(state.MasterSchedules, "id", id.ToString());
                    if (stored == null)
                    {
                        return null;
                    }
                    state.MasterSchedules[state.MasterSchedules.IndexOf(stored)] = body;
                    return body;
                });
            });
            api.MapDelete("MasterSchedules/{id}", (string id) =>
            {
                lock (state.Gate)
                {
                    state.ScheduleAssigns.RemoveAll(a => a["masterScheduleId"]?.ToString() == id);
                }
                return Remove(state, state.MasterSchedules, id);
            });

            api.MapGet("ScheduleAssigns/{unitId:int}", (int unitId) => Locked(state, () =>
            {
                var assign = (State.Find(state.ScheduleAssigns, "id", unitId.ToString())?.DeepClone() as JsonObject) ?? new JsonObject { ["id"] = unitId };
                var schedule = State.Find(state.MasterSchedules, "id", assign["masterScheduleId"]?.ToString());
                if (schedule != null)
                {
                    assign["masterScheduleName"] = schedule["name"]?.DeepClone();
                }
                return assign;
            }));
            api.MapPut("ScheduleAssigns/{unitId:int}", async (int unitId, HttpRequest request) =>
            {
                var body = await State.ReadBody(request);
                body["id"] = unitId;
                JsonNode unit = null;
                lock (state.Gate)
                {
                    state.ScheduleAssigns.RemoveAll(a => (int)a["id"] == unitId);
                    state.ScheduleAssigns.Add(body);
                    var stored = State.Find(state.AcUnits, "id", unitId.ToString());
                    if (stored != null)
                    {
                        // The unit shows the schedule that is assigned and enabled.
                        stored["masterScheduleId"] = body["masterScheduleEnable"]?.GetValue<bool>() == true ? body["masterScheduleId"]?.DeepClone() : null;
                        unit = stored.DeepClone();
                    }
                }
                if (unit != null)
                {
                    hub.Push(unit);
                }
                return State.Json(body);
            });

            api.MapGet("owndevices/{id}", () => Locked(state, () => new JsonArray(new JsonObject
            {
                ["machineId"] = state.MachineId,
                ["machineName"] = state.MachineName,
                ["regionId"] = Guid.Empty.ToString(),
                ["regionName"] = "Local",
                ["regionBaseUri"] = baseUri(),
            })));

            api.MapPost("SoftwareUpdates", async (HttpRequest request) =>
            {
                var body = await State.ReadBody(request);
                body.Remove("content");
                return Locked(state, () =>
                {
                    // The offered update counts as installed from here on.
                    state.Version = (string)state.Update?["version"] ?? state.Version;
                    return body;
                });
            });
            api.MapPut("ServiceActions", async (HttpRequest request) => State.Json(await State.ReadBody(request)));

            app.MapGet("/packages/version.aspx", () => Locked(state, () => new JsonObject
            {
                ["type"] = "controller",
                ["name"] = (string)state.Update?["name"] ?? "",
                ["version"] = (string)state.Update?["version"] ?? state.Version,
            }));
            app.MapGet("/packages/latest.aspx", () =>
            {
                lock (state.Gate)
                {
                    return state.Update == null
                        ? Results.NotFound()
                        : Results.Bytes(Encoding.UTF8.GetBytes((string)state.Update["content"] ?? ""), "application/octet-stream");
                }
            });
        }

        public static JsonObject User(State state, HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString().Split(' ', 2);
            lock (state.Gate)
            {
                return header.Length == 2 && header[0].Equals("bearer", StringComparison.OrdinalIgnoreCase) && state.Tokens.TryGetValue(header[1], out var user)
                    ? user : null;
            }
        }

        // A plain user (level Users) gets only the units its accesses allow; other levels get all.
        static JsonNode Allowed(State state, HttpContext context, JsonArray units)
        {
            var user = User(state, context);
            if ((int)user["level"] != 2)
            {
                return units;
            }
            var allowed = user["accesses"].AsArray().Where(a => (bool)a["allow"]).Select(a => (int)a["id"]).ToHashSet();
            return new JsonArray(units.Where(u => allowed.Contains((int)u["id"])).Select(u => u.DeepClone()).ToArray());
        }

        // Answers a copy of what read gives, taken under the lock; null answers 404.
        static IResult Locked(State state, Func<JsonNode> read)
        {
            lock (state.Gate)
            {
                var node = read();
                return node == null ? Results.NotFound() : State.Json(node);
            }
        }

        // Removes a switch from the body and tells whether it was set.
        static bool Take(JsonObject body, string name)
        {
            var value = body[name];
            body.Remove(name);
            return value?.GetValue<bool>() == true;
        }

        static JsonObject Schedule(JsonObject body)
        {
            body["weeklies"] ??= new JsonArray();
            body["monthlies"] ??= new JsonArray();
            return body;
        }

        static IResult Add(State state, JsonArray list, JsonObject body) => Locked(state, () =>
        {
            body["id"] = State.NextId(list);
            list.Add(body);
            return body;
        });

        static IResult Change(State state, JsonArray list, string id, JsonObject body) => Locked(state, () =>
        {
            var stored = State.Find(list, "id", id);
            body.Remove("id");
            if (stored != null)
            {
                State.Merge(stored, body);
            }
            return stored;
        });

        static IResult Remove(State state, JsonArray list, string id) => Locked(state, () =>
        {
            list.RemoveAll(o => string.Equals(o["id"]?.ToString(), id, StringComparison.OrdinalIgnoreCase));
            return new JsonObject();
        });
    }
}
