/*
 * XML shape for saved puzzle ratings: a PuzzleRatingSavePoint root holding a RatingCollection list
 * of PuzzleRating items, each storing its integer under FinishTime.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

public class PuzzleRating
{
    [XmlElement("FinishTime")]
    public int m_iRate;
}

[XmlRoot("PuzzleRatingSavePoint")]
public class PuzzleRatingCollection
{
    public PuzzleRatingCollection()
    {
        m_pszPuzzleRatings = new List<PuzzleRating>();
    }
    [XmlArray("RatingCollection")]
    [XmlArrayItem("PuzzleRating")]
    public List<PuzzleRating> m_pszPuzzleRatings;
}
