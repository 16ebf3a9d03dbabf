/*
 * Quotation text with an optional author. The one-argument constructor leaves Author null, and
 * callers then show the text followed by a comma and a space.
 */
using System;
using Random = UnityEngine.Random;

public class Quote {
    public Quote (String quote){
        this.quote = quote;
    }

    public Quote(String quote, String author)
    {
        this.quote = quote;
        this.author = author;
    }

    public string Author
    {
        get
        {
            return author;
        }
    }

    public string Quotation
    {
        get
        {
            return quote;
        }
    }

    private String author;
    private String quote;


}
