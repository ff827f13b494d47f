/*
 * Holds one tutorial message: id, character picture, text, frequency, shown flag and screen
 * position. It converts the message to and from JSON and turns a JSON array into messages.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class TutorialData
{
    public string m_sID;
    public string m_sDpCharacter;
    public string m_sText;
    public int m_fFrequency;
    public bool m_bShown;
    public EPosition m_fPosition;

    /// <summary>
    /// Defaults the frequency to 1 and the position to TOP. m_sID is left null and m_bShown false.
    /// </summary>
    public TutorialData(){
        m_sDpCharacter = string.Empty;
        m_sText = string.Empty;
        m_fPosition = EPosition.TOP;
        m_fFrequency = 1;
    }

    /// <summary>
    /// The position is written as its underlying integer, not its name, so reordering EPosition
    /// changes how existing files read back.
    /// </summary>
    public static implicit operator JSON(TutorialData Rhs)
    {
        return new JSON()
        {
            ["ID"] = Rhs.m_sID,
            ["CharacterDP"] = Rhs.m_sDpCharacter,
            ["Text"] = Rhs.m_sText,
            ["Frequency"] = Rhs.m_fFrequency,
            ["Shown"] = Rhs.m_bShown,
            ["Position"] = (int)Rhs.m_fPosition
        };
    }

	/// <summary>
	/// Casts the stored integer straight to EPosition. A number with no named member still yields
	/// that numeric value.
	/// </summary>
	public static explicit operator TutorialData(JSON Rhs)
	{
        return new TutorialData()
        {
            m_sID = Rhs.ToString("ID"),
            m_sDpCharacter = Rhs.ToString("CharacterDP"),
            m_sText = Rhs.ToString("Text"),
            m_fFrequency = Rhs.ToInt("Frequency"),
            m_bShown = Rhs.ToBoolean("Shown"),
            m_fPosition = (EPosition)Rhs.ToInt("Position")
		};
	}

    /// <summary>
    /// Converts each element in input order.
    /// </summary>
    public static TutorialData[] Array(JSON[] Rhs){
        List<TutorialData> ArrayData = new List<TutorialData>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            ArrayData.Add((TutorialData)Rhs[i]);
        }

        return ArrayData.ToArray();
    }
}
