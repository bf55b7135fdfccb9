/*
 * Stand-in for the Easy Save 2 library: each tag's value is saved as JSON to a file of that name
 * under folder, and loaded back from it.
 */
using System.Text.Json;

public static class ES2
{
	public static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ES2");

	public static void Save<T>(T value, string tag)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, tag), JsonSerializer.Serialize(value));
	}

	public static bool Exists(string tag)
	{
		return File.Exists(Path.Combine(folder, tag));
	}

	public static T Load<T>(string tag)
	{
		return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(folder, tag)));
	}

	public static T[] LoadArray<T>(string tag)
	{
		return Load<T[]>(tag);
	}
}
