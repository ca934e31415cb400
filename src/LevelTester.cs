/*
 * Debug screen that lists each chapter's levels as buttons and starts the chosen one through
 * GameManager.
 */
using UnityEngine;
using System.Collections.Generic;



public class LevelTester : MonoBehaviour
{
    public static readonly int colums = 90;

    GameManager gameManager;

    int difficulty;
    int day;

    GUIContent[] difficultyContents;
    GUIContent[] dayContents;

    /// <summary>
    /// Number of level buttons per chapter. OnGUI reads indices 0 to 2, so the array needs at least
    /// three entries.
    /// </summary>
    public int[] chapter_limit;

    List<string> levels;
    int rows;

    void Start()
    {
        buttonWidth = 250;
		buttonHeight = 30;
        // Level data is read from PlayerPrefs before GameManager handles entering the scene.
        GamePlayerPrefs.LoadLevelData();
        gameManager = GameManager.Instance;
        gameManager.OnSceneEnter();
    }

    Vector3 scrollPosition = Vector3.zero;
    private int buttonWidth;
    private int buttonHeight;
    void OnGUI()
    {
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();
		
		
		
		
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        // Returns to the main menu and switches scenes immediately.
        if (GUILayout.Button("Menu Glowne", GUILayout.Height(buttonHeight), GUILayout.Width(800)))
        {
            gameManager.ReturnToMenu(Menu.MenuScreens.MainMenu);
            gameManager.ChangeSceneNow();
        }
        GUILayout.BeginHorizontal();
        for (int i = 0; i < 3; i++)
        {
            GUILayout.BeginVertical("box");
            GUILayout.Button(string.Format("===[ CHAPTER {0} ]===", i + 1), GUILayout.Height(buttonHeight), GUILayout.Width(buttonWidth));
            for (int j = 0; j < chapter_limit[i]; j++)
            {
                if (GUILayout.Button(string.Format("Level_{0}", j + 1), GUILayout.Height(buttonHeight), GUILayout.Width(buttonWidth)))
                {
                    StartLevel(i, j);
                }
            }
            GUILayout.EndVertical();
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }

    private void StartLevel(int chapterId, int levelId)
    {
        // Converts a chapter and in-chapter index into a global level id with 32 levels per
        // chapter: chapter index 1 and level index 4 give 36.
        gameManager.LoadLevel(levelId+chapterId*32);
        gameManager.ChangeSceneNow();
    }
}
