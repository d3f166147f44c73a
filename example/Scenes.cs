// Every scene the scripts load, registered by name, and every Resources path they load.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Splash", Splash);
		Engine.RegisterScene("mainMenu", MainMenu);
		Engine.RegisterScene("ChapterMenu", ChapterMenu);
		Engine.RegisterScene("Chapter_01_SBD", () => Chapter(1));
		Engine.RegisterScene("Chapter_02_NYCD", () => Chapter(2));
		Engine.RegisterScene("Chapter_03_911", () => Chapter(3));
		Engine.RegisterScene("Chapter_04_LAX", () => Chapter(4));
		Engine.RegisterScene("LevelEditor", LevelEditor);
		MenuResources();
		ChapterResources();
	}
}
