// The stand-in for the central controller: its state, read at start from a JSON file and kept in
// memory. Lists hold the wire shapes the app reads (camelCase names, enum values as numbers).
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Controller
{
    public class State
    {
        // The app sends enums by name (StringEnumConverter); they are kept as the declared numbers.
        static readonly Dictionary<string, string> EnumNames = new()
        {
            ["onOff"] = "Off=2,On=3",
            ["mode"] = "NoUse=0,Heat=1,Cool=2,Fan=3,Dry=4,Auto=5,Auto_Cool=6",
            ["autoMode"] = "NoUse=0,Heat=1,Cool=2,Fan=3,Dry=4,Auto=5,Auto_Cool=6",
            ["fanSpeed"] = "NoUse=0,Stop=1,Auto=2,HH=3,H=4,L=5,LL=6,H_Shift=12,L_Shift=13",
            ["louver"] = "NoUse=0,Swing=1,F1=2,F2=3,F3=4,F4=5,F5=6,Stop=7",
            ["ventilationMode"] = "Off=0,Bypass=1,HeatExchange=2,Auto=3,TwentyFour=4,Night=5",
            ["inhibit"] = "Enable=0,Inhi_R=1,Inhi_M=2,Inhi_MR=3,Inhi_T=4,Inhi_TR=5,Inhi_MT=6,Inhi_MTR=7",
            ["save"] = "None=0,X=1,Fifty=2,Off=3",
            ["acStatus"] = "NotConnected=1,Setting=2,Controllable=3",
            ["level"] = "None=0,Administrators=1,Users=2,Integrator=3,Anonymous=4",
            ["modeSetting"] = "Normal=0,OnlyCool=1,OnlyHeat=2,Invalid=3",
            ["returnBack"] = "Release=1,Cool=2,Heat=4,Both=6",
            ["actionMode"] = "Reboot=0,Shutdown=1",
        };

        public readonly object Gate = new();
        public string Version, Building, MachineId, MachineName;
        public JsonArray Users, AcMaps, AcUnits, Histories, MailLists, MasterSchedules, ScheduleAssigns;
        public JsonObject OutOption, Update;
        public readonly Dictionary<string, JsonObject> Tokens = new();
        TimeSpan clockOffset;

        public static State Load(string path)
        {
            var root = JsonNode.Parse(File.ReadAllText(path), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).AsObject();
            var state = new State
            {
                Version = (string)root["version"] ?? "1.0.0",
                Building = (string)root["building"] ?? "",
                MachineId = (string)root["machineId"] ?? Guid.NewGuid().ToString(),
                MachineName = (string)root["machineName"] ?? "Controller",
                Users = List(root, "users"),
                AcMaps = List(root, "acMaps"),
                AcUnits = List(root, "acUnits"),
                Histories = List(root, "histories"),
                MailLists = List(root, "mailLists"),
                MasterSchedules = List(root, "masterSchedules"),
                ScheduleAssigns = List(root, "scheduleAssigns"),
                OutOption = (root["outOption"] as JsonObject) ?? new JsonObject { ["modeSetting"] = 0 },
                // Null when no software update is offered.
                Update = root["update"] as JsonObject,
            };
            if (root["clock"] != null)
            {
                state.SetClock(root["clock"].GetValue<DateTime>());
            }
            return state;
        }

        static JsonArray List(JsonObject root, string name) => (root[name] as JsonArray) ?? new JsonArray();

        public DateTime Now => DateTime.Now + clockOffset;

        public void SetClock(DateTime value)
        {
            clockOffset = (value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value) - DateTime.Now;
        }

        public static JsonObject Find(JsonArray list, string key, string value) =>
            list.OfType<JsonObject>().FirstOrDefault(o => string.Equals(o[key]?.ToString(), value, StringComparison.OrdinalIgnoreCase));

        public static int NextId(JsonArray list) =>
            list.OfType<JsonObject>().Select(o => (int)o["id"]).DefaultIfEmpty(0).Max() + 1;

        // Copies every field sent (the app leaves out nulls) over the stored object.
        public static void Merge(JsonObject target, JsonObject source)
        {
            foreach (var (key, value) in source.ToArray())
            {
                target[key] = value?.DeepClone();
            }
        }

        // Reads a request body, with enum names turned into their numbers.
        public static async Task<JsonObject> ReadBody(HttpRequest request)
        {
            var body = (await JsonNode.ParseAsync(request.Body)) as JsonObject ?? new JsonObject();
            Numbers(body);
            return body;
        }

        static void Numbers(JsonNode node)
        {
            if (node is JsonArray array)
            {
                foreach (var item in array)
                {
                    Numbers(item);
                }
            }
            if (node is not JsonObject obj)
            {
                return;
            }
            foreach (var (key, value) in obj.ToArray())
            {
                var kind = key.EndsWith("Speed") ? "fanSpeed" : key.EndsWith("Louver") ? "louver" : key;
                if (value is JsonValue v && v.TryGetValue<string>(out var name) && EnumNames.TryGetValue(kind, out var names))
                {
                    var match = names.Split(',').Select(p => p.Split('=')).FirstOrDefault(p => p[0] == name);
                    if (match != null)
                    {
                        obj[key] = int.Parse(match[1]);
                    }
                }
                else
                {
                    Numbers(value);
                }
            }
        }

        public static IResult Json(JsonNode node) => Results.Content(node?.ToJsonString() ?? "{}", "application/json");
    }
}
