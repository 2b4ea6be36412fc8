/*
 * Serializable pair of a scene's name and build index. GetScene looks the scene up by build index
 * alone, and FromScene and CreateFromScene copy both values from a Scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SceneInfo
{
    public string name;
    public int buildIndex;

    public Scene GetScene()
    {
        return SceneManager.GetSceneByBuildIndex(buildIndex);
    }


    public void FromScene(Scene scene)
    {
        name = scene.name;
        buildIndex = scene.buildIndex;
    }

    public static SceneInfo CreateFromScene(Scene scene)
    {
        return new SceneInfo()
        {
            name = scene.name,
            buildIndex = scene.buildIndex,
        };
    }
}
