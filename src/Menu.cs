using UnityEngine;

/// <summary>
/// A panel whose open state lives in its Animator's IsOpen parameter.
/// </summary>
public class Menu : MonoBehaviour
{
    private Animator _animtor;

    public bool IsOpen
    {
        get { return _animtor.GetBool("IsOpen"); }
        set { _animtor.SetBool("IsOpen", value); }
    }

    public void Awake()
    {
        _animtor = GetComponent<Animator>();
        // Zero offsets stretch the panel to fill its parent anchors, whatever its layout in the
        // editor.
        GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
    }

    /// <summary>
    /// Deactivates the panel once its close animation has ended.
    /// </summary>
    public void ResetObject()
    {
        gameObject.SetActive(false);
    }
    
    public void DisableObject(string gameObjectName)
    {
        GameObject gameObjectToDisable = GameObject.Find(gameObjectName);

        if (gameObjectToDisable != null && gameObjectToDisable.activeSelf == true)
        {
            gameObjectToDisable.SetActive(false);
        }
    }
}
