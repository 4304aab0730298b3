using UnityEngine;

/// <summary>
/// Each public method opens one fixed URL set in the Inspector; an empty field passes an empty
/// string straight to Application.OpenURL.
/// </summary>
public class UrlOpener : MonoBehaviour
{
    // URL à ouvrir
    public string UrlRoom1;
    public string UrlRoom2;

    // Fonction pour ouvrir l'URL
    public void Open_room_1()
    {

        // Ouverture de l'URL dans le navigateur
        Application.OpenURL(UrlRoom1);
    }
    // Fonction pour ouvrir l'URL
    public void Open_room_2()
    {

        // Ouverture de l'URL dans le navigateur
        Application.OpenURL(UrlRoom2);
    }

}
