/*
 * Starts the program in memory through WebApplicationFactory and calls the feedback routes over
 * HTTP. Each test instance gets its own SQLite file and application id. Client builds a host on
 * first use, or a new one on restart, pointed at that file, and sends the application id as the
 * X-Application-Id header. Call sends a request, asserts the status code and parses the JSON
 * answer. The tests cover create, read, replace, patch, delete, process steps, list filters and
 * paging, application scoping and refused input.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using SERP.BaseService.BaseFeedback.Apis;
using Xunit;

namespace SERP.BaseService.Tests;

/// <summary>
/// Calls the started program over HTTP, each test on a new SQLite file.
/// </summary>
public class FeedbackApiTests : IDisposable
{
    /// <summary>
    /// The file name holds a new Guid, so tests running side by side never share a database.
    /// </summary>
    private readonly string _database = Path.Combine(Path.GetTempPath(), $"feedback-{Guid.NewGuid()}.db");
    /// <summary>
    /// The last host in the list serves new clients. A restart disposes the earlier hosts and adds
    /// a new one on the same file.
    /// </summary>
    private readonly List<WebApplicationFactory<Program>> _programs = new();
    private readonly Guid _applicationId = Guid.NewGuid();
    private readonly HttpClient _client;

    public FeedbackApiTests()
    {
        _client = Client(_applicationId);
    }

    public void Dispose()
    {
        // SQLite keeps pooled connections holding the file open. Clearing the pools after the
        // hosts are disposed lets File.Delete remove the file.
        _programs.ForEach(program => program.Dispose());
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(_database);
    }

    private HttpClient Client(Guid applicationId, bool restart = false)
    {
        if (restart || _programs.Count == 0)
        {
            _programs.ForEach(program => program.Dispose());
            // The in-memory setting overrides the Feedback connection string, so the program uses
            // this test's file.
            _programs.Add(new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(
                    new Dictionary<string, string> { ["ConnectionStrings:Feedback"] = $"Data Source={_database}" }))));
        }

        var client = _programs[^1].CreateClient();
        client.DefaultRequestHeaders.Add("X-Application-Id", applicationId.ToString());
        return client;
    }

    private static async Task<JsonNode> Call(HttpClient client, string method, string url, object body = null,
        HttpStatusCode expected = HttpStatusCode.OK)
    {
        var request = new HttpRequestMessage(new HttpMethod(method), "/v1/feedback" + url);
        request.Content = body is null ? null : JsonContent.Create(body);
        var response = await client.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        // The answer's text is the assertion message, so a wrong status shows what the server
        // said.
        Assert.True(expected == response.StatusCode, text);
        return JsonNode.Parse(text);
    }

    private async Task<string> Create(object body, HttpClient client = null) =>
        (string)(await Call(client ?? _client, "POST", "", body))["data"]!["id"];

    private static string[] Names(JsonNode list) =>
        list["data"]!["content"]!.AsArray().Select(x => (string)x!["feedbackName"]).ToArray();

    [Fact]
    public async Task SwaggerDocumentListsEveryRoute()
    {
        var document = JsonNode.Parse(await _client.GetStringAsync("/swagger/v1/swagger.json"));
        var routes = document!["paths"]!.AsObject()
            .SelectMany(path => path.Value!.AsObject().Select(method => $"{method.Key} {path.Key}"));
        // The count covers each method on each path of the swagger document.
        Assert.Equal(11, routes.Count());
        Assert.Contains("delete /v{api-version}/feedback/{id}/process/{processId}", routes);
    }

    [Fact]
    public async Task CreatedRecordIsFoundAndListed()
    {
        var id = await Create(new { feedbackName = "Late delivery", metadataContentObjs = new[] { new { name = "k", value = "v" } } });

        var found = (await Call(_client, "GET", $"/{id}"))["data"]!;
        Assert.Equal("Late delivery", (string)found["feedbackName"]);
        Assert.Equal("v", (string)found["metadataContentObjs"]![0]!["value"]);
        // An unknown id still answers 200, with null data.
        Assert.Null((await Call(_client, "GET", $"/{Guid.NewGuid()}"))["data"]);
        Assert.Equal(new[] { "Late delivery" }, Names(await Call(_client, "GET", "")));
    }

    [Fact]
    public async Task RecordSurvivesRestart()
    {
        var id = await Create(new { feedbackName = "kept" });

        // A new host reads the same file, so the record must come from the database and not from
        // memory.
        var client = Client(_applicationId, restart: true);

        Assert.Equal("kept", (string)(await Call(client, "GET", $"/{id}"))["data"]!["feedbackName"]);
    }

    [Fact]
    public async Task PutReplacesMembersAndKeepsUnsentLists()
    {
        var id = await Create(new { feedbackName = "old", subject = "s", metadataContentObjs = new[] { new { name = "k", value = "v" } } });

        var saved = (await Call(_client, "PUT", $"/{id}", new { id, feedbackName = "new", statusObj = 1 }))["data"]!;

        Assert.Equal(("new", "s", 1), ((string)saved["feedbackName"], (string)saved["subject"], (int)saved["statusObj"]));
        // The PUT body carries no metadata, yet the one stored item remains.
        Assert.Single(saved["metadataContentObjs"]!.AsArray());
    }

    [Fact]
    public async Task PatchWritesOnlyTheStatusSent()
    {
        var id = await Create(new { feedbackName = "a", statusObj = 1 });

        Assert.Equal(2, (int)(await Call(_client, "PATCH", $"/{id}", new { statusObj = 2 }))["data"]!["statusObj"]);
        // An empty patch sends no status, so the status 2 set by the first patch and the name
        // stay.
        var kept = (await Call(_client, "PATCH", $"/{id}", new { }))["data"]!;
        Assert.Equal((2, "a"), ((int)kept["statusObj"], (string)kept["feedbackName"]));
    }

    [Fact]
    public async Task DeleteRemovesTheRecord()
    {
        var id = await Create(new { feedbackName = "gone" });

        Assert.Equal(id, (string)(await Call(_client, "DELETE", $"/{id}"))["data"]!["id"]);
        Assert.Null((await Call(_client, "GET", $"/{id}"))["data"]);
    }

    [Fact]
    public async Task DeleteManyRemovesOnlyTheApplicationsRecords()
    {
        var other = Client(Guid.NewGuid());
        // The list holds one record of this application, one of another application and one id
        // that matches nothing.
        var ids = new[] { await Create(new { feedbackName = "a" }), await Create(new { feedbackName = "b" }, other), Guid.NewGuid().ToString() };

        Assert.True((bool)(await Call(_client, "POST", "/delete/many", ids))["data"]);

        Assert.Empty(Names(await Call(_client, "GET", "")));
        Assert.Equal(new[] { "b" }, Names(await Call(other, "GET", "")));
    }

    [Fact]
    public async Task ProcessStepsAreAddedInOrderAndListed()
    {
        var id = await Create(new { feedbackName = "a" });
        // With no steps added yet, the steps come back as null data rather than an empty list.
        Assert.Null((await Call(_client, "GET", $"/{id}/process"))["data"]);

        await Call(_client, "POST", $"/{id}/process", new { content = "first" });
        await Call(_client, "POST", $"/{id}/process", new { content = "second" });

        var steps = (await Call(_client, "GET", $"/{id}/process"))["data"]!.AsArray();
        Assert.Equal(new[] { "first", "second" }, steps.Select(x => (string)x!["content"]));
        Assert.All(steps, x => Assert.NotEqual(Guid.Empty, Guid.Parse((string)x!["id"])));
    }

    [Fact]
    public async Task UpdateProcessChangesContentOrAppendsUnknownStep()
    {
        var id = await Create(new { feedbackName = "a" });
        var step = (await Call(_client, "POST", $"/{id}/process", new { content = "first", processTime = "2020-01-01T00:00:00" }))["data"]![0]!;
        var unknown = Guid.NewGuid();

        await Call(_client, "PUT", $"/{id}/process/{step["id"]}", new { content = "changed", processTime = "2024-01-01T00:00:00" });
        var steps = (await Call(_client, "PUT", $"/{id}/process/{unknown}", new { content = "added" }))["data"]!.AsArray();

        // The step's content changes, but its time stays at the value given when it was added,
        // although 2024 was sent.
        Assert.Equal(("changed", "2020-01-01T00:00:00"), ((string)steps[0]!["content"], (string)steps[0]!["processTime"]));
        // A PUT on an unknown step id appends a new step carrying that id.
        Assert.Equal(unknown.ToString(), (string)steps[1]!["id"]);
    }

    [Fact]
    public async Task DeleteProcessRemovesTheStep()
    {
        var id = await Create(new { feedbackName = "a" });
        var steps = (await Call(_client, "POST", $"/{id}/process", new { content = "first" }))["data"]!;
        await Call(_client, "POST", $"/{id}/process", new { content = "second" });

        var left = (await Call(_client, "DELETE", $"/{id}/process/{steps[0]!["id"]}"))["data"]!.AsArray();

        Assert.Equal("second", (string)Assert.Single(left)!["content"]);
    }

    [Theory]
    [InlineData("PUT", "")]
    [InlineData("PATCH", "")]
    [InlineData("DELETE", "")]
    [InlineData("GET", "/process")]
    [InlineData("POST", "/process")]
    [InlineData("PUT", "/process/00000000-0000-0000-0000-000000000001")]
    [InlineData("DELETE", "/process/00000000-0000-0000-0000-000000000001")]
    public async Task UnknownRecordAnswersFeedbackNotFound(string method, string path)
    {
        // GET and DELETE send no body. The other methods send a minimal record so that only the
        // unknown id can fail.
        var body = method is "GET" or "DELETE" ? null : new { feedbackName = "a" };

        var answer = await Call(_client, method, $"/{Guid.NewGuid()}{path}", body, HttpStatusCode.BadRequest);

        Assert.Equal("FeedbackNotFound", (string)answer["message"]);
    }

    [Fact]
    public async Task ListFiltersSortsAndPages()
    {
        await Create(new { feedbackName = "c", category = "x", objectId = "1" });
        await Create(new { feedbackName = "a", category = "x", objectId = "2", statusObj = 2 });
        await Create(new { feedbackName = "b", category = "x", objectId = "3" });
        await Create(new { feedbackName = "d", category = "y", objectId = "1" });

        // With no sort, the newest come first: created c, a, b, d, so listed d, b, a, c.
        Assert.Equal(new[] { "d", "b", "a", "c" }, Names(await Call(_client, "GET", "")));
        var page = await Call(_client, "GET", "?category=x&sort=feedbackName&size=2&page=2");
        Assert.Equal(3, (int)page["data"]!["totalCount"]);
        // Category x leaves c, a and b. Sorted by name that is a, b, c, and page 2 of size 2 skips
        // two, leaving c.
        Assert.Equal(new[] { "c" }, Names(page));
        // Object ids 1 and 3 match c, b and d. The leading '-' sorts by name descending, and the
        // member name's case does not matter.
        Assert.Equal(new[] { "d", "c", "b" }, Names(await Call(_client, "GET", "?objectIds=1&objectIds=3&sort=-FeedbackName")));
        Assert.Equal(new[] { "a" }, Names(await Call(_client, "GET", "?status=2")));
        // Every record was created during the test, so none is on or before 2020-01-01.
        Assert.Empty(Names(await Call(_client, "GET", "?toDate=2020-01-01")));
        Assert.Equal(4, Names(await Call(_client, "GET", $"?fromDate={DateTime.UtcNow.AddHours(-1):O}")).Length);
    }

    [Fact]
    public async Task RecordsAreScopedToTheirApplication()
    {
        var id = await Create(new { feedbackName = "mine" });
        var stranger = Client(Guid.NewGuid());

        Assert.Null((await Call(stranger, "GET", $"/{id}"))["data"]);
        Assert.Empty(Names(await Call(stranger, "GET", "")));
        // Another application cannot overwrite the record through PUT.
        await Call(stranger, "PUT", $"/{id}", new { id, feedbackName = "theirs" }, HttpStatusCode.BadRequest);
        await Call(stranger, "POST", "/delete/many", new[] { id });
        // The applicationId query value lets the stranger read the owner's record, which proves
        // the earlier delete left it in place.
        Assert.Equal("mine", (string)(await Call(stranger, "GET", $"/{id}?applicationId={_applicationId}"))["data"]!["feedbackName"]);
    }

    [Theory]
    [InlineData("?filter=notjson")]
    [InlineData("?sort=noSuchMember")]
    public async Task BadListQueryAnswers400(string query)
    {
        Assert.NotNull((await Call(_client, "GET", query, expected: HttpStatusCode.BadRequest))["message"]);
    }

    [Fact]
    public async Task FeedbackNameOver50IsRefused()
    {
        // Names longer than 50 characters are refused by model validation, which keys its errors
        // by member name.
        var answer = await Call(_client, "POST", "", new { feedbackName = new string('x', 51) }, HttpStatusCode.BadRequest);

        Assert.NotNull(answer["errors"]!["FeedbackName"]);
        // The refused record was not stored.
        Assert.Empty(Names(await Call(_client, "GET", "")));
    }
}
