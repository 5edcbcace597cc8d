/*
 * Wraps a panel's Animator through the IsOpen bool, stretches the panel to fill its parent on
 * Awake, and deactivates either itself or an object found by name.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    private Animator _animator;

    public bool IsOpen
    {
        get { return _animator.GetBool("IsOpen"); }
        set { _animator.SetBool("IsOpen", value); }
    }

    public void Awake()
    {
        _animator = GetComponent<Animator>();
        GetComponent<RectTransform>().offsetMin = Vector2.zero;
        GetComponent<RectTransform>().offsetMax = Vector2.zero;
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }
    
    public void DisableObject(string gameObjectName)
    {
        // GameObject.Find only sees active objects, so an inactive name does nothing.
        GameObject gameObjectToDisable = GameObject.Find(gameObjectName);

        if (gameObjectToDisable != null && gameObjectToDisable.activeSelf == true)
        {
            gameObjectToDisable.SetActive(false);
        }
    }
}
