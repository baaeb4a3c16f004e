// Stand-in server: title companies from Data/companies.json (SettlementCompanyList, CompanyDetailWebAPI).
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class CompanyEndpoints
{
    static readonly string[] ListFields = { "CompanyName", "CompanyGUID", "CompanyCode", "ColorScheme", "CompanyLogoUrlWhite", "States" };

    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        api.MapGet("/SettlementCompanyList", () =>
        {
            var list = state.Companies.Select(c =>
            {
                var entry = new JsonObject();
                foreach (var field in ListFields.Where(c.ContainsKey))
                {
                    entry[field] = c[field]?.DeepClone();
                }
                return entry;
            });
            return Reply.Wrapped(new { state.AppInfo, CompanyList = list.ToList() });
        });

        // The body is the company itself (the service reads ResponseInfo<Company>), its documents with their URLs here.
        api.MapPost("/CompanyDetailWebAPI", (JsonObject request, HttpRequest http) =>
        {
            var guid = Req.Str(Req.Body(request), "CompanyGUID");
            var company = state.Company(guid) ?? state.Company(Req.Str(Req.Header(request), "CompanyCode"));
            if (company == null)
            {
                return Reply.WrappedError("ERR_001", "Company not found");
            }
            var details = company.DeepClone().AsObject();
            foreach (var doc in details["DocList"]?.AsArray() ?? new JsonArray())
            {
                doc["DocumentUrl"] = $"{Req.Origin(http)}/api/documents/{Req.Str(doc, "Code")}";
            }
            return Reply.Wrapped(details);
        });
    }
}
