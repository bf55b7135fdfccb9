/*
 * Stand-in for the game's ad server: answers each GET with the file at the URL's path in the
 * folder named first on the command line, or 404. Usage: AdServer FOLDER [PORT]
 */
using Microsoft.Extensions.FileProviders;

var app = WebApplication.Create();
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.GetFullPath(args[0])), ServeUnknownFileTypes = true });
app.Run("http://127.0.0.1:" + (args.Length > 1 ? args[1] : "8080"));
