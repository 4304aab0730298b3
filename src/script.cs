/*
 * Drives a touch kiosk overlay with a room-choice screen and a debug panel. Start hides every UI
 * object, shows the room choice and makes the window layered and topmost through Win32 and DWM
 * calls. The debug panel can run two checks. The connection test pings two hosts one after the
 * other. The speed test launches an external program, then the getinfos coroutine polls two text
 * files it writes until the download file holds a value other than "0". DesactivationButtons is
 * the common reset used before each screen is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class script : MonoBehaviour
{

    public TMP_Text Text;

    public GameObject fond;
    public GameObject barre;
    public GameObject bouton_close_debug;
    public GameObject bouton_go_debug;
    public GameObject Text1;

    public GameObject bouton_test_connection;
    public GameObject bouton_test_speed;
    public GameObject text_resultat_connection;

    public TMP_Text Text_result_internet;
    public TMP_Text Text_result_media;
    public TMP_Text Text_result_ports;

    public GameObject resultat_OK_connection;
    public GameObject resultat_NOTOK_connection;

    public GameObject loader;

    public GameObject cadre_speedconnection_download;
    public GameObject cadre_speedconnection_upload;
    private string path_download = @"c:\OBSCommand\download.txt";
    private string path_upload = @"c:\OBSCommand\upload.txt";

    public TMP_Text Text_download;
    public TMP_Text Text_upload;

    public GameObject resultat_OK_speed_connection;
    public GameObject resultat_NOTOK_speed_connection;

    public GameObject bouton_reload_app;





    public string UrlRoom1;
    public string UrlRoom2;

    public GameObject bouton_go_room_1;
    public GameObject bouton_go_room_2;
    public GameObject fond_noir;
    public GameObject Text_select_a_room;






    /// <summary>
    /// GWL_EXSTYLE selects the extended-style slot for SetWindowLong; WS_EX_TRANSPARENT is declared
    /// alongside but not applied.
    /// </summary>
    const int GWL_EXSTYLE = -20;
    const uint WS_EX_LAYERED = 0x00080000;
    const uint WS_EX_TRANSPARENT = 0x00000020;
    const uint LWA_COLORKEY = 0x00000001;

    [DllImport("user32.dll")]
    public static extern int MessageBox(IntPtr hWnd, String text, String caption, uint type);

    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [DllImport("user32.dll")]
    private static extern int SetLayeredWindowAttributes(IntPtr hwnd, uint crKey, byte bAlpha, uint dwFlags);

    [DllImport("Dwmapi.dll")]
    private static extern uint DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS margins);

    static readonly IntPtr HWND_TOPMOST = new System.IntPtr(-1);

    /// <summary>
    /// Start declares its own local handle, so this field is not assigned there.
    /// </summary>
    private IntPtr hWnd;

    /// <summary>
    /// Hides every managed object, including the room choice, so callers turn back on only what
    /// their screen needs.
    /// </summary>
    public void DesactivationButtons()
    {
        fond.SetActive(false);
        fond_noir.SetActive(false);
        bouton_go_room_1.SetActive(false);
        bouton_go_room_2.SetActive(false);

        barre.SetActive(false);
        bouton_go_debug.SetActive(false);
        bouton_close_debug.SetActive(false);
        Text1.SetActive(false);

        bouton_test_connection.SetActive(false);
        bouton_test_speed.SetActive(false);
        text_resultat_connection.SetActive(false);
        resultat_OK_connection.SetActive(false);
        resultat_NOTOK_connection.SetActive(false);

        loader.SetActive(false);
        cadre_speedconnection_download.SetActive(false);
        cadre_speedconnection_upload.SetActive(false);

        resultat_OK_speed_connection.SetActive(false);
        bouton_reload_app.SetActive(false);
        resultat_NOTOK_speed_connection.SetActive(false);
        Text_select_a_room.SetActive(false);

    }

    // Start is called before the first frame update
    void Start()
    {
        DesactivationButtons();

        Text_select_a_room.SetActive(true);

        fond.SetActive(true);
        bouton_go_room_1.SetActive(true);
        bouton_go_room_2.SetActive(true);
        bouton_go_debug.SetActive(true);

        // Window styling targets whichever window is active when Start runs.
        IntPtr hWnd = GetActiveWindow();

        // A margin of -1 extends the DWM frame over the whole client area, letting the layered
        // settings below decide what shows through.
        MARGINS margins = new MARGINS() { cxLeftWidth = -1 };
        DwmExtendFrameIntoClientArea(hWnd, ref margins);

        // Set window settings

        SetWindowLong(hWnd, GWL_EXSTYLE, WS_EX_LAYERED);
        // Marks pixels that match the given color key as see-through, so only drawn UI remains
        // visible.
        SetLayeredWindowAttributes(hWnd, 0, 0, LWA_COLORKEY);
        // HWND_TOPMOST keeps the overlay above ordinary windows.
        SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, 0);
        // Keeps the app updating when it loses focus.
        Application.runInBackground = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            RaycastHit hit;
            // Only the first touch is tested, and only 3D colliders are hit. A hit on the object
            // named "Debug_open" opens a fuller debug panel than Open_debug does, and it does not
            // reset the other objects first.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.touches[0].position), out hit))
            {
                if (hit.collider != null)
                {
                    if (hit.transform.gameObject.name == "Debug_open")
                    {
                        fond.SetActive(true);
                        bouton_go_debug.SetActive(false);
                        bouton_close_debug.SetActive(true);
                        Text1.SetActive(true);
                        barre.SetActive(true);
                        bouton_test_connection.SetActive(true);
                        bouton_test_speed.SetActive(true);
                        bouton_reload_app.SetActive(true);
                    }


                }

            }
        }

    }

    /// <summary>
    /// Leaves only the debug-open button visible; the room choice is not restored.
    /// </summary>
    public void Close_App()
    {
        DesactivationButtons();
        bouton_go_debug.SetActive(true);
    }

    public void Open_debug()
    {
        DesactivationButtons();
        fond.SetActive(true);
        bouton_go_debug.SetActive(false);
        bouton_close_debug.SetActive(true);
        barre.SetActive(true);
    }

    public void Reload_App()
    {
        // Requests a full Windows reboot through the native plugin.
        WindowsPowerFunctions.WinRebootAndShutdown.DoWindowsReboot();

    }


    public void Test_connection()
    {
        bouton_test_connection.SetActive(false);
        text_resultat_connection.SetActive(true);

        string hostToCheck1 = "google.fr";
        string hostToCheck2 = "media-server.example";

        // The overall verdict is OK only when both the internet and the media server answer.
        Boolean is_conected = false;

        // Each ping runs synchronously, so the frame stalls until both hosts answer or time out.
        if (PingHost(hostToCheck1))
        {
            Text_result_internet.text = "OK";
            Text_result_internet.color = Color.green;
            is_conected = true;


        }
        else
        {
            Text_result_internet.text = "Not OK";
            is_conected = false;
            Text_result_internet.color = Color.red;

        }
        if (PingHost(hostToCheck2))
        {
            Text_result_media.text = "OK";
            Text_result_media.color = Color.green;

        }
        else
        {
            Text_result_media.text = "Not OK";
            is_conected = false;
            Text_result_media.color = Color.red;

        }

        if (is_conected)
        {
            resultat_OK_connection.SetActive(true);

        }
        else { resultat_NOTOK_connection.SetActive(true); }
    }


    /// <summary>
    /// Returns true only when the reply status is Success. A PingException also yields false, while
    /// other exceptions propagate, and the Ping instance is disposed in every case.
    /// </summary>
    public static bool PingHost(string nameOrAddress)
    {
        bool pingable = false;
        Ping pinger = null;

        try
        {
            pinger = new Ping();
            PingReply reply = pinger.Send(nameOrAddress);
            pingable = reply.Status == IPStatus.Success;
        }
        catch (PingException)
        {
            // Discard PingExceptions and return false;
        }
        finally
        {
            if (pinger != null)
            {
                pinger.Dispose();
            }
        }

        return pingable;
    }


    public void Test_speed()
    {

        bouton_test_speed.SetActive(false);
        loader.SetActive(true);
        // The poller starts before the external program so results are picked up as soon as it
        // writes them; the loader stays visible until then.
        StartCoroutine("getinfos");

        System.Diagnostics.Process P = null;
        try
        {
            P = new System.Diagnostics.Process();

            P.StartInfo.UseShellExecute = false;
            P.StartInfo.RedirectStandardOutput = true;
            P.StartInfo.CreateNoWindow = true;
            P.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            // Output is redirected but never read; results come back through the download and
            // upload files instead.
            P.StartInfo.FileName = @"C:\OBSCommand\Renvevik-speedtest\RenvevikSpeedTest.exe";

            P.Start();

        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (P != null)
            {
                P.Dispose();
                P.Close();
            }
        }
    }


    /// <summary>
    /// Every 3 seconds it checks the download file. Any content other than "0" counts as finished:
    /// it reveals both result frames, shows the raw file texts and parses them with invariant
    /// culture, so "30.5" means 30.5. The verdict needs both values strictly above their limits:
    /// download 30 and upload 40 is OK, while download 25 and upload 50 is not OK, since 25 is not
    /// greater than 25.
    /// </summary>
    IEnumerator getinfos()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            {
                if (System.IO.File.ReadAllText(path_download) != "0")
                {
                    cadre_speedconnection_download.SetActive(true);
                    cadre_speedconnection_upload.SetActive(true);
                    Text_download.gameObject.SetActive(true);
                    Text_upload.gameObject.SetActive(true);
                    Text_download.text = System.IO.File.ReadAllText(path_download);
                    Text_upload.text = System.IO.File.ReadAllText(path_upload);
                    loader.SetActive(false);



                    System.Globalization.NumberFormatInfo nfi = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
                    float Value_text_download = float.Parse(Text_download.text, nfi);
                    float Value_text_upload = float.Parse(Text_upload.text, nfi);

                    if (Value_text_download > 25 && Value_text_upload > 35)
                    {
                        resultat_OK_speed_connection.SetActive(true);
                        StopCoroutine("getinfos");

                    }
                    else
                    {
                        resultat_NOTOK_speed_connection.SetActive(true);
                        StopCoroutine("getinfos");
                    }
                }



            }

        }
    }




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


    /// <summary>
    /// Hides only the room-choice objects; fond is shared with the debug panel, so this also
    /// removes the debug background.
    /// </summary>
    public void desactivation_choix_rooms()
    {
        fond.SetActive(false);
        bouton_go_room_1.SetActive(false);
        bouton_go_room_2.SetActive(false);
        Text_select_a_room.SetActive(false);

    }




    /// <summary>
    /// Field order matches the native margins layout that DwmExtendFrameIntoClientArea receives by
    /// reference: left, right, top, bottom.
    /// </summary>
    private struct MARGINS
    {
        public int cxLeftWidth;
        public int cxRightWidth;
        public int cyTopHeight;
        public int cyBottomHeight;
    }









}
