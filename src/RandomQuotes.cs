/*
 * Picks a random quote for a puzzle topic. It reads that topic's semicolon-separated file from the
 * quotes folder under the data path, afresh on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomQuotes {
    public enum ETopics {
        Candle,
        Bell,
        Stone
    }


    private static string path = Application.dataPath + "/quotes/";

    List<Quote> getCsvData(string fileName)
    {
        List<Quote> allQuotes = new List<Quote>();
        string fileData = File.ReadAllText(path + fileName);
        fileData = fileData.Replace("\r\n", "\n");
        String[] lines = fileData.Split("\n"[0]);
        foreach (var line in lines)
        {
            // Each line is trimmed and split on ';'. For example, "text;name" gives Quote(text,
            // name), and any further fields are ignored. Blank lines and lines with one field are
            // skipped.
            String[] row = line.Trim().Split(";"[0]);
            if (row.Length < 2)
            {
                continue;
            }
            allQuotes.Add(new Quote(row[0], row[1]));
        }
        return allQuotes;
    }

    public Quote getQuote(ETopics topic)
    {
        string choosenfile = string.Empty;
        switch (topic)
        {
            case ETopics.Candle:
                choosenfile = "candle.csv";
                break;
            case ETopics.Bell:
                choosenfile = "bell.csv";
                break;
            case ETopics.Stone:
                choosenfile = "stone.csv";
                break;
        }
        List<Quote> currentQuotes = getCsvData(choosenfile);
        // Random.Range with ints excludes the maximum, so any index from 0 to Count-1 can be
        // chosen. A file with no usable rows leaves nothing to index and throws.
        return currentQuotes[Random.Range(0, currentQuotes.Count)];
    }


}
