using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Kept alive across scene loads, this object pumps network traffic every frame and holds the
/// server list and the chosen country as static state.
/// </summary>
public class Immortal : MonoBehaviour
{

    private static List<Tuple<string, int>> serverList = new List<Tuple<string, int>>();
    private static bool onClientStart = false;

    private static int country = 1;

    // Use this for initialization
    void Start()
    {
        NetworkManager.initConnection();
        // Without this the object, and with it the per-frame network pumping, would be destroyed
        // when startClient or startGame loads a new scene.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {
        // Input handling is capped at 30 calls per frame, so a backlog drains over several frames
        // rather than stalling one. Outputs are flushed once per frame, after the inputs.
        for (int i = 0; i < 30; i++) //On met dans chaque frame 30 tests d'inputs pour ne pas ralentir
            NetworkManager.manageNetworkInputs();
        NetworkManager.manageNetworkOutputs();
    }

    public void startClient() //Lancement du jeu comme client
    {
        // When not connected to the master server nothing happens and no message is shown.
        if (NetworkManager.isConnectedToMasterServer())
        {
            SceneManager.LoadScene("ClientStart");
            NetworkManager.indicateIsServer(false);
            onClientStart = true;
        }
    }

    public static void addServerToList(string ip, int port)
    {
        serverList.Add(new Tuple<string, int>(ip, port));
        // Clones the "ServerInfo" template under "Canvas" / "Panel/List". Both objects must exist
        // in the loaded scene (the ClientStart scene); otherwise Find returns null and this
        // throws.
        GameObject newServer = Instantiate(GameObject.Find("ServerInfo"), GameObject.Find("Canvas").transform.FindChild("Panel/List"));
        newServer.transform.FindChild("IP").GetComponent<Text>().text = ip;
        newServer.transform.FindChild("Port").GetComponent<Text>().text = "" + port;
        // Gives the row the same tuple that was just appended, so its info matches the shown IP
        // and port.
        newServer.GetComponent<ServerInfo>().info = serverList[serverList.Count - 1];
    }

    public void startServer() //Lancement du jeu comme serveur (cf Maître)
    {
        NetworkManager.indicateIsServer(true);
        startGame();
    }

    public static void startGame() //Point d'entrée à l'intérieur du jeu
    {
        onClientStart = false;
        SceneManager.LoadScene("Game");
    }

    public static int getCountry()
    {
        return country;
    }

    public static void setCountry(int newCountry)
    {
        country = newCountry;
    }

}
