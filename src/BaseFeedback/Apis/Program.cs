namespace SERP.BaseService.BaseFeedback.Apis
{
    /// <summary>
    /// Class Program.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Defines the entry point of the application.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public static void Main(string[] args)
        {
            // Build applies the default host setup (configuration sources, logging, Kestrel), and
            // Run blocks until the host shuts down.
            CreateHostBuilder(args).Build().Run();
        }

        /// <summary>
        /// Creates the host builder.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>IHostBuilder.</returns>
        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    // Service registration and the request pipeline come from Startup's
                    // ConfigureServices and Configure.
                    webBuilder.UseStartup<Startup>();
                });
    }
}
