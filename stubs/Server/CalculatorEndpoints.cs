// Stand-in server: server-side calculators from Data/calculators.json (CalculatorDetailWebApi, CalculateCcAPI).
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class CalculatorEndpoints
{
    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        var calculators = ServerState.Seed("calculators.json").AsObject();

        // The controls of the calculator; its State list and the states' annual-tax flags are the company's.
        api.MapPost("/CalculatorDetailWebApi", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var code = Req.Str(body, "CalcCode");
            var company = state.Company(Req.Str(body, "CompanyGuid")) ?? state.Company(Req.Str(Req.Header(request), "CompanyCode"));
            if (company == null || calculators[code ?? ""] is not JsonObject calculator || !Offers(company, code))
            {
                return Reply.WrappedError("ERR_001", "Calculator not found");
            }
            var states = company["States"]?.AsArray() ?? new JsonArray();
            var inputData = calculator["InputData"].DeepClone().AsArray();
            foreach (var item in inputData.Where(i => Req.Str(i, "FieldName") == "State"))
            {
                item["ValidValues"] = new JsonArray(states.Select(s => (JsonNode)Req.Str(s, "StateName")).Prepend("Select").ToArray());
            }
            return Reply.Wrapped(new
            {
                Calculator = new
                {
                    Code = code,
                    CalculatorName = Req.Str(calculator, "CalculatorName"),
                    InputData = inputData,
                    AnnualTaxConfigJSON = new
                    {
                        States = states.Select(s => new { StateName = Req.Str(s, "StateName"), StateCode = Req.Str(s, "StateCode"), IsShowAnnualTax = 1 }).ToList()
                    }
                }
            });
        });

        // Computes every scenario from the inputs by the calculator's fee rules; a failed check is business error 10305.
        api.MapPost("/CalculateCcAPI", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var code = Req.Str(body, "CalculatorCode");
            if (calculators[code ?? ""] is not JsonObject calculator)
            {
                return Reply.WrappedError("ERR_001", "Calculator not found");
            }
            var inputs = new Dictionary<string, string>();
            foreach (var field in body["InputData"]?.AsArray() ?? new JsonArray())
            {
                inputs[Req.Str(field, "FieldName") ?? ""] = Req.Str(field, "Value");
            }
            foreach (var check in calculator["Checks"]?.AsArray() ?? new JsonArray())
            {
                if (Formula.Evaluate(Req.Str(check, "When"), inputs) is true)
                {
                    // The service looks for "ErrorCode": "10305" written with a space after the colon.
                    var error = JsonSerializer.Serialize(new { Message = new { Error = new { ErrorCode = "10305", ErrorDescription = Req.Str(check, "Message") } } }, Reply.Options);
                    return Reply.Json(error.Replace("\"ErrorCode\":\"", "\"ErrorCode\": \""));
                }
            }
            var scenarios = calculator["Scenarios"]?.AsArray().Select(s => s.AsObject()).ToList() ?? new List<JsonObject> { new() { ["Name"] = "Estimate" } };
            var output = scenarios.Select(s => Scenario(calculator["Output"].AsObject(), s, inputs)).ToList();
            return Reply.Wrapped(new
            {
                CalculatorName = Req.Str(body, "CalculatorName") ?? Req.Str(calculator, "CalculatorName"),
                CompanyId = Req.Str(body, "CompanyGuid") ?? Guid.Empty.ToString(),
                CalculatorCode = code,
                Disclaimer = Req.Str(calculator, "Disclaimer"),
                OutputData = output
            });
        });
    }

    static bool Offers(JsonObject company, string code) =>
        company["Calculators"]?.AsArray().Any(c => Req.Str(c, "CalculatorCode") == code) == true;

    /// <summary>
    /// One scenario: its values set (as expressions over the inputs), each fee item, each section's total, then the top figure.
    /// </summary>
    static object Scenario(JsonObject output, JsonObject scenario, Dictionary<string, string> inputs)
    {
        var values = new Dictionary<string, string>(inputs);
        foreach (var (name, expression) in scenario["Values"]?.AsObject() ?? new JsonObject())
        {
            values[name] = Formula.Text(Formula.Amount(expression.ToString(), inputs));
        }
        var sections = new List<object>();
        foreach (var section in output["Sections"].AsArray())
        {
            var items = section["Items"].AsArray()
                .Select(i => (Item: i, Amount: Formula.Amount(Req.Str(i, "Formula"), values)))
                .ToList();
            var total = items.Sum(i => i.Amount);
            values[Req.Str(section, "FieldName")] = Formula.Text(total);
            sections.Add(Line(section, total, items.Select(i => Line(i.Item, i.Amount, null)).ToList()));
        }
        return new
        {
            SectionHeader = Req.Str(scenario, "Name"),
            SectionItems = Line(output, Formula.Amount(Req.Str(output, "Formula"), values), sections)
        };
    }

    static object Line(JsonNode definition, decimal amount, List<object> subItems) => new
    {
        DisplayName = Req.Str(definition, "DisplayName"),
        FieldName = Req.Str(definition, "FieldName"),
        FieldType = "Currency",
        DisplayValue = Formula.Text(amount),
        SubItems = subItems
    };
}
