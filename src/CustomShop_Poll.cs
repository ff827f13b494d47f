/*
 * Records a user's poll answers and keeps them in a JSON file. UserChoice converts to and from
 * JSON, and UserChoiceCache holds a list of choices that LoadFromFile fills and SaveToFile writes
 * under the key ChoiceArray.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;
using System.IO;
using System.Linq;

public class UserChoice
{
    public string CampaignID;
    public string PollID;
    public string QuestionID;
    public bool Posted;
    public string SelectedAnswer;

    public UserChoice()
    {
        CampaignID = null;
        PollID = null;
        QuestionID = null;
        Posted = false;
        SelectedAnswer = null;
    }

    public static implicit operator JSON(UserChoice Rhs)
    {
        JSON Lhs = new JSON();

        Lhs["CampaignID"] = Rhs.CampaignID;
        Lhs["PollID"] = Rhs.PollID;
        Lhs["QuestionID"] = Rhs.QuestionID;
        // SelectedAnswer is stored under "SelectedChoice"; the explicit operator reads the same
        // key.
        Lhs["SelectedChoice"] = Rhs.SelectedAnswer;
        Lhs["Posted"] = Rhs.Posted;

        return Lhs;
    }

    public static explicit operator UserChoice(JSON Rhs)
    {
        UserChoice Lhs = new UserChoice();

        Lhs.CampaignID = Rhs.ToString("CampaignID");
        Lhs.PollID = Rhs.ToString("PollID");
        Lhs.QuestionID = Rhs.ToString("QuestionID");
         Lhs.Posted = Rhs.ToBoolean("Posted");
        Lhs.SelectedAnswer = Rhs.ToString("SelectedChoice");

        return Lhs;
    }
    public static UserChoice[] Array(JSON[] Rhs)
    {
        List<UserChoice> items = new List<UserChoice>();

        for (int i = 0; i < Rhs.Length; ++i)
        {
            items.Add((UserChoice)Rhs[i]);
        }

        return items.ToArray();
    }
}

public class UserChoiceCache
{
    public List<UserChoice> mChoices;

    public UserChoiceCache()
    {
        mChoices = new List<UserChoice>();
    }

    /// <summary>
    /// A missing or empty file returns without touching mChoices, so earlier choices remain; a
    /// non-empty file replaces them all.
    /// </summary>
    public void LoadFromFile(string filename)
    {
        if (File.Exists(filename) == false)
            return;

        //Load Saved Data
        string data_str = File.ReadAllText(filename);

        if (data_str != string.Empty)
        {
            JSON header = new JSON();
            header.serialized = data_str;
            UserChoice[] items = UserChoice.Array(header.ToArray<JSON>("ChoiceArray"));

            // Cleared only after the file has been read and converted, so the list is replaced at
            // once rather than appended to.
            mChoices.Clear();

            for (int i = 0; i < items.Length; ++i)
            {
                this.mChoices.Add(items[i]);
            }
        }
    }

    /// <summary>
    /// Serializes every choice into ChoiceArray, creates the file if needed, and overwrites its
    /// contents; an empty list writes an empty array.
    /// </summary>
    public void SaveToFile(string filename)
    {
        JSON header = new JSON();
        header["ChoiceArray"] = new JSON[this.mChoices.Count];

        for (int i = 0; i < this.mChoices.Count; ++i)
        {
            (header["ChoiceArray"] as JSON[])[i] = this.mChoices[i];
        }

        if (header.serialized != null)
        {
            //Save Game
            if (!File.Exists(filename))
            {
                FileStream fs = File.Create(filename);
                fs.Close();
                fs.Dispose();
            }

            File.WriteAllText(filename, header.serialized);
        }
    }
}
