/*
 * Exposes versioned HTTP endpoints for feedback records and for the process entries kept on each
 * record, handing all storage work to IFeedbackService. Every action runs inside the base class's
 * ExecuteFunction, which supplies the acting user and an optional application id. The application
 * id is used when given and otherwise falls back to the user's own ApplicationId. Most actions
 * that target one record load it with FindAsync first and throw
 * ArgumentException("FeedbackNotFound") when it is missing. Process entries have no separate
 * store: they are edited in the record's FeedbackProcesses list and persisted by saving the whole
 * record through SaveAsync.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using SERP.BaseService.Apis.Models;
using SERP.BaseService.Business;
using SERP.BaseService.Entities;
using SERP.Framework.ApiUtils.Controllers;
using SERP.Framework.Common;
using SERP.Framework.Common.Responses;
using SERP.BaseService.Business.Feedback;
using SERP.BaseService.Business.ViewModels;

namespace SERP.BaseService.Apis.Controllers
{
    /// <summary>
    /// Class FeedbackController.
    /// </summary>
    /// <seealso cref="SERP.Framework.ApiUtils.Controllers.ApiControllerBase" />
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/feedback")]
    [ApiController]
    public class FeedbackController : ApiControllerBase
    {
        /// <summary>
        /// Service injected by the constructor and used by every action; Startup registers it as
        /// scoped, so one instance serves a single request.
        /// </summary>
        private readonly IFeedbackService _feedbackService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackController" /> class.
        /// </summary>
        /// <param name="feedbackService">The object service.</param>
        /// <param name="logger">The logger.</param>
        public FeedbackController(IFeedbackService feedbackService, ILogger<FeedbackController> logger) : base(logger)
        {
            _feedbackService = feedbackService;
        }

        /// <summary>
        /// Gets the by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Task&lt;IActionResult&gt;.</returns>
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ResponseObject<FeedbackEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Get(Guid id)
        {
            // No not-found check here: whatever FindAsync returns for the id within the resolved
            // application is passed straight back to ExecuteFunction.
            return await ExecuteFunction<FeedbackEntity>(async (user, applicationId) =>
            {
                return await _feedbackService.FindAsync(applicationId ?? user.ApplicationId, id);
            });
        }

        /// <summary>
        /// Get by paging
        /// </summary>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <param name="sort"></param>
        /// <param name="queryString"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<FeedbackEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAll(
            [FromQuery] string feedbackType,
            [FromQuery] string category,
            [FromQuery] string objectId,
            [FromQuery] List<string> objectIds,
            [FromQuery] int? status,
            [FromQuery] string username,
            [FromQuery] DateTime? fromDate,
            [FromQuery] DateTime? toDate,
            [FromQuery] int page = 1,
            [FromQuery] int size = 20,
            [FromQuery] string sort = "",
            [FromQuery] string queryString = "{ }", [FromQuery] string filter = "")
        {
            return await ExecuteFunction<Pagination<FeedbackEntity>>(async (user, applicationId) =>
            {
                // The default "{ }", which an empty queryString also falls back to, yields an empty
                // query model. Invalid JSON in either parameter makes Deserialize throw JsonException.
                var feedbackQueryModel = JsonSerializer.Deserialize<FeedbackQueryModel>(queryString);
                // A non-blank filter replaces the model built from queryString entirely rather
                // than merging with it. For example, queryString {"Category":"a"} with filter
                // {"Username":"b"} yields only the filter's values, before the assignments below
                // run.
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    feedbackQueryModel = JsonSerializer.Deserialize<FeedbackQueryModel>(filter);
                }
                
                // Each query parameter is assigned unconditionally, so a value set in the JSON is
                // overwritten even when the matching parameter is absent. For example, filter
                // {"Category":"x"} with no category parameter ends with Category null.
                feedbackQueryModel.FeedbackType = feedbackType;
                feedbackQueryModel.Category = category;
                feedbackQueryModel.ObjectId = objectId;
                feedbackQueryModel.ObjectIds = objectIds;
                feedbackQueryModel.Status = status;
                feedbackQueryModel.Username = username;
                feedbackQueryModel.FromDate = fromDate;
                feedbackQueryModel.ToDate = toDate;
                feedbackQueryModel.Sort = sort;
                // Page and size go to the service exactly as received, with defaults 1 and 20 and
                // no range check here, so zero or negative values reach GetAllAsync unchanged.
                feedbackQueryModel.PageSize = size;
                feedbackQueryModel.CurrentPage = page;
                return await _feedbackService.GetAllAsync(applicationId ?? user.ApplicationId, feedbackQueryModel);
            });
        }

        /// <summary>
        /// Save feedback
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [ProducesResponseType(typeof(ResponseObject<FeedbackEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Create([FromBody] FeedbackRequestModel model)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
            {
                // The request body is mapped into a new FeedbackEntity and saved under the
                // resolved application, with the caller's UserId passed along as the acting user.
                return await _feedbackService.SaveAsync(applicationId ?? actor.ApplicationId, AutoMapperUtils.GetIgnoreNullMapper<FeedbackRequestModel, FeedbackEntity>().Map<FeedbackEntity>(model), actor.UserId);
            });
        }

        /// <summary>
        /// Update a object
        /// </summary>
        /// <param name="id"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPatch("{id}")]
        [ProducesResponseType(typeof(ResponseObject<FeedbackEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> PatchUpdateFeedback(Guid id, [FromBody] FeedbackPatchUpdateRequestModel request)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
            {
                var appId = applicationId ?? actor.ApplicationId;
                // The loaded record only serves as an existence check; the patch is applied by
                // PatchUpdateAsync from the request and not from this object.
                var data = await _feedbackService.FindAsync(appId, id);
                if (data is null)
                {
                    throw new ArgumentException("FeedbackNotFound");
                }
                
                // The route id overwrites any Id in the body, so the patch always targets the
                // record that was just checked.
                request.Id = id;
                return await _feedbackService.PatchUpdateAsync(appId, request, actor.UserId);
            });
        }
        
        /// <summary>
        /// Update a object
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ResponseObject<FeedbackEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Update(Guid id, [FromBody] FeedbackRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var exist = await _feedbackService.FindAsync(applicationId ?? user.ApplicationId, id);
                if (exist is null)
                {
                    throw new ArgumentException("FeedbackNotFound");
                }

                // Mapping onto the loaded entity rather than into a new one keeps the stored value
                // of every field the mapper does not write.
                exist = AutoMapperUtils.GetIgnoreNullMapper<FeedbackRequestModel, FeedbackEntity>().Map(model, exist);
                return await _feedbackService.SaveAsync(applicationId ?? user.ApplicationId, exist, user.UserId);
            });
        }

        /// <summary>
        /// Delete a object
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(ResponseObject<FeedbackEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Delete(Guid id)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var exist = await _feedbackService.FindAsync(applicationId ?? user.ApplicationId, id);
                if (exist is null)
                {
                    throw new ArgumentException("FeedbackNotFound");
                }

                // Deletion runs only after the lookup succeeds, so an unknown id ends in the
                // FeedbackNotFound exception instead of reaching DeleteAsync.
                return await _feedbackService.DeleteAsync(applicationId ?? user.ApplicationId, id);
            });
        }
        
        /// <param name="deleteIds">deleteIds.</param>
        /// <returns>Task&lt;IActionResult&gt;.</returns>
        [HttpPost("delete/many")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteMany([FromBody] Guid[] deleteIds)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Unlike single delete, there is no existence check per id; the array is passed to
                // the service as received, including an empty one.
                return await _feedbackService.DeleteManyAsync(applicationId ?? user.ApplicationId, deleteIds);
            });
        }

        /// <summary>
        /// Gets the process.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>ResponseList&lt;FeedbackProcess&gt;.</returns>
        [HttpGet("{id}/process")]
        [ProducesResponseType(typeof(ResponseList<FeedbackProcess>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetProcess(Guid id)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
            {
                var feedback = await _feedbackService.FindAsync(applicationId ?? actor.ApplicationId, id);
                if (feedback is null)
                {
                    throw new ArgumentException("FeedbackNotFound");
                }

                // Returns the list stored on the record, which can be null when no process entry
                // was ever added.
                return feedback.FeedbackProcesses;
            });
        }

        /// <summary>
        /// add to server
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost("{id}/process")]
        [ProducesResponseType(typeof(ResponseList<FeedbackProcess>), StatusCodes.Status200OK)]
        public async Task<IActionResult> CreateProcess(Guid id, [FromBody] FeedbackProcess model)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
            {
                var feedback = await _feedbackService.FindAsync(applicationId ?? actor.ApplicationId, id);
                if (feedback is null)
                {
                    throw new ArgumentException("FeedbackNotFound");
                }

                // Supplies an id when the client sends none, so every stored entry can later be
                // addressed by processId.
                if (model.Id == Guid.Empty)
                {
                    model.Id = Guid.NewGuid();
                }

                // A client-supplied ProcessTime is kept; only a missing one is set to the current
                // UTC time.
                if (!model.ProcessTime.HasValue)
                {
                    model.ProcessTime = DateTime.UtcNow;
                }

                // A fresh list is built and assigned back, with the existing entries first and the
                // new one last. For example, two stored entries become a list of three with the
                // new entry at the end.
                var list = new List<FeedbackProcess>();
                if (feedback.FeedbackProcesses == null)
                {
                    list.Add(model);
                    feedback.FeedbackProcesses = list;
                }
                else
                {
                    list.AddRange(feedback.FeedbackProcesses);
                    list.Add(model);
                    feedback.FeedbackProcesses = list;
                }

                // The response is the process list from the entity SaveAsync returns, not the
                // locally built list.
                var save = await _feedbackService.SaveAsync(applicationId ?? actor.ApplicationId, feedback, actor.UserId);
                return save.FeedbackProcesses;
            });
        }
        
        /// <summary>
        /// Update a process
        /// </summary>
        /// <param name="id"></param>
        /// <param name="processId"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPut("{id}/process/{processId}")]
        [ProducesResponseType(typeof(ResponseList<FeedbackProcess>), StatusCodes.Status200OK)]
        public async Task<IActionResult> UpdateProcess(Guid id, Guid processId, [FromBody] FeedbackProcess model)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
            {
                var feedback = await _feedbackService.FindAsync(applicationId ?? actor.ApplicationId, id);
                if (feedback is null)
                {
                    throw new ArgumentException("FeedbackNotFound");
                }

                // The null-conditional operator lets a record with no process list fall through to
                // the insert branch instead of throwing.
                var process = feedback.FeedbackProcesses?.FirstOrDefault(x => x.Id == processId);
                // An unknown processId is not an error. The body object itself becomes a new entry
                // under the route's processId, so PUT works as an upsert.
                if (process is null)
                {
                    process = model;
                    process.Id = processId;
                    // Creates the list only when the record has none, so existing entries are
                    // kept.
                    feedback.FeedbackProcesses ??= new List<FeedbackProcess>();
                    feedback.FeedbackProcesses.Add(process);
                }

                // An existing entry keeps its stored ProcessTime even when the body carries a
                // different one; a time is filled in only when the entry has none.
                if (!process.ProcessTime.HasValue)
                {
                    process.ProcessTime = DateTime.UtcNow;
                }

                // Content is the only field copied onto an existing entry, and every other body
                // field is ignored. For a newly inserted entry this assigns the object's own value
                // to itself.
                process.Content = model.Content;
                var save = await _feedbackService.SaveAsync(applicationId ?? actor.ApplicationId, feedback, actor.UserId);
                return save.FeedbackProcesses;
            });
        }

        /// <summary>
        /// Delete a process
        /// </summary>
        /// <param name="id"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        [HttpDelete("{id}/process/{processId}")]
        [ProducesResponseType(typeof(ResponseList<FeedbackProcess>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteProcess(Guid id, Guid processId)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
            {
                var feedback = await _feedbackService.FindAsync(applicationId ?? actor.ApplicationId, id);
                if (feedback is null)
                {
                    throw new ArgumentException("FeedbackNotFound");
                }

                // The lookup tolerates a missing list, just as UpdateProcess does.
                var process = feedback.FeedbackProcesses?.FirstOrDefault(x => x.Id == processId);
                // An unknown processId is silently ignored. The record is still saved and the
                // unchanged list is returned, so the caller gets no not-found signal for the
                // entry.
                if (process != null)
                {
                    feedback.FeedbackProcesses.Remove(process);
                }

                var save = await _feedbackService.SaveAsync(applicationId ?? actor.ApplicationId, feedback, actor.UserId);
                return save.FeedbackProcesses;
            });
        }
    }
}
