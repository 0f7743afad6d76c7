/*
 * Awards one coin per 30 seconds measured from a stored start time and shows the count in this
 * object's Text every frame. The start time, coin count and related timestamps are read from
 * time.dat in Awake and written back on quit, so the running interval continues across launches.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class BaseTime : MonoBehaviour
{
    public bool detectStart;
    public int coin;

    [Serializable]
    private class TimeData
    {
        public bool detectStart;
        public int coin;
        public DateTime start;
        public DateTime centr;
        public DateTime end;
        public TimeSpan current;
    }

    private DateTime start;
    private DateTime centr;
    private DateTime end;
    private TimeSpan current;
    /// <summary>
    /// Length of one coin interval.
    /// </summary>
    private TimeSpan needtime = new TimeSpan(0, 0, 30);

    public void Awake()
    {
        Load();
    }

    void Start()
    {           
        // Only a launch with no saved detectStart sets a new start time; later launches keep the
        // loaded one.
        if (!detectStart)
        {
            start = DateTime.UtcNow;
            detectStart = true;
            Debug.Log("Старт сессии " + start);
        }
    }
    void Update()
    {
        GetComponent<Text>().text = "You coin  " + coin;
        centr = DateTime.UtcNow;
        current = centr - start;
        // One coin is added per frame at most and start moves to now, so time past 30 seconds is
        // dropped; a two-minute gap since the loaded start still yields a single coin.
        if (current >= needtime)
        {
            coin += 1;
            start = DateTime.UtcNow;
            Debug.Log("Ночало новой сессии " + start);
        }
    }
    private void OnApplicationQuit()
    {
        end = DateTime.UtcNow;
        Debug.Log("Конец сессии " + end);
        Debug.Log("Общее время сессии " + current);
        Save();
    }
    /// <summary>
    /// Timestamps are stored with ToBinary and the span as ticks; Load reads the same six values in
    /// the same order.
    /// </summary>
    void Save()
    {
        FileStream file = File.Create(Application.persistentDataPath + "/time.dat");
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(detectStart);
        writer.Write(coin);
        writer.Write(start.ToBinary());
        writer.Write(centr.ToBinary());
        writer.Write(end.ToBinary());
        writer.Write(current.Ticks);
        writer.Close();
    }
    void Load()
    {
        // Without time.dat, detectStart stays false, so Start begins a new session.
        if (File.Exists(Application.persistentDataPath + "/time.dat"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/time.dat", FileMode.Open);
            BinaryReader reader = new BinaryReader(file);
            TimeData data = new TimeData();
            data.detectStart = reader.ReadBoolean();
            data.coin = reader.ReadInt32();
            data.start = DateTime.FromBinary(reader.ReadInt64());
            data.centr = DateTime.FromBinary(reader.ReadInt64());
            data.end = DateTime.FromBinary(reader.ReadInt64());
            data.current = new TimeSpan(reader.ReadInt64());
            reader.Close();
            detectStart = data.detectStart;
            coin = data.coin;
            start = data.start;
            centr = data.centr;
            end = data.end;
            current = data.current;
        }
    }
}
