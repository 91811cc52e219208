// The start: each line of standard input names the keys held (KeyCode names) and may end with a number of
// frames, 1 when none; after each line it prints what the screen shows. It ends at the end of input or
// when the game quits.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Load(0);
        Scenes.Show();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            int frames = 1;
            if (words.Count > 0 && int.TryParse(words[^1], out var n))
            {
                frames = n;
                words.RemoveAt(words.Count - 1);
            }
            var unknown = words.FirstOrDefault(w => !Enum.TryParse<KeyCode>(w, true, out var key) || !Enum.IsDefined(key));
            if (unknown != null)
            {
                Console.WriteLine($"not a key: {unknown}; line skipped");
                continue;
            }
            Engine.keys.Clear();
            Engine.keys.UnionWith(words.Select(w => Enum.Parse<KeyCode>(w, true)));
            for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
            Scenes.Show();
        }
    }
}
