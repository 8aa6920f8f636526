using Microsoft.EntityFrameworkCore;
using Microsoft.OpenApi.Models;
using SERP.BaseService.Business;
using SERP.BaseService.Business.Feedback;

namespace SERP.BaseService.BaseFeedback.Apis
{
    /// <summary>
    /// Class Startup.
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Startup"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public IConfiguration Configuration { get; }

        /// <summary>
        /// This method gets called by the runtime. Use this method to add services to the container.
        /// </summary>
        /// <param name="services">The services.</param>
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers();
            services.AddDbContext<FeedbackDbContext>(o => o.UseSqlite(Configuration.GetConnectionString("Feedback")));
            services.AddScoped<IFeedbackService, FeedbackService>();
            // Registers the apiVersion route constraint that the controller route
            // "v{api-version:apiVersion}" depends on. Without this call, that route template
            // cannot be resolved.
            services.AddApiVersioning();
            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "SERP.BaseService.BaseCategories.Apis", Version = "v1" });
            });
        }

        /// <summary>
        /// This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        /// </summary>
        /// <param name="app">The application.</param>
        /// <param name="env">The env.</param>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // The schema is created from the model on the first start.
            using (var scope = app.ApplicationServices.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<FeedbackDbContext>().Database.EnsureCreated();
            }

            // The exception page and the Swagger JSON and UI are only mapped in Development. In
            // other environments no Swagger endpoint exists.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
                app.UseSwagger();
                // The path segment "v1" must match the document name given to SwaggerDoc in
                // ConfigureServices.
                app.UseSwaggerUI(c => c.SwaggerEndpoint("/swagger/v1/swagger.json", "SERP.BaseService.BaseCategories.Apis v1"));
            }

            app.UseHttpsRedirection();

            app.UseRouting();

            // This must stay between UseRouting and UseEndpoints so authorization can read the
            // selected endpoint's metadata.
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });
        }
    }
}
