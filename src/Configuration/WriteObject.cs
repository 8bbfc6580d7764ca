/*
 * Provides an extension method that writes any object to a file as XML. It serializes the object,
 * then appends XML comments after the root element that describe each setting of the mod's config.
 * The result is a settings file that users can edit by hand.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ImprovedGarrisons.Configuration
{
    public static class WriteObject
    {
        public static void SerializeObject<T>(this T toSerialize, String filename)
        {
            // The serializer is built from the runtime type rather than T, so a derived object
            // keeps its own members. The type must be XML-serializable: it must be public and have
            // a parameterless constructor, or this constructor throws.
            XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());

            // StreamWriter with a path creates the file or overwrites an existing one. It writes
            // UTF-8 by default.
            TextWriter textWriter = new StreamWriter(filename);
            xmlSerializer.Serialize(textWriter, toSerialize);
            // These comments come after the root element closes. XML allows trailing comments, so
            // the file still deserializes.
            textWriter.WriteLine();
            textWriter.WriteLine("<!-- Thank you for using Improved Garrisons! -->");
            textWriter.WriteLine("<!-- This is the mods settings file. Here you can change the values as you like. -->");
            textWriter.WriteLine("<!-- >> RecruitmentAmount: This is the amount of units which get recruited every day. -->");
            textWriter.WriteLine("<!-- >> MaximumRecruitmentThreshold: When the garrison size reaches the treshold, no more troop are getting auto recruited. -->");
            textWriter.WriteLine("<!-- >> DailyEXPAmount: This is the amount of EXP the units in garrison will get. -->");
            textWriter.WriteLine("<!-- >> OnlyPlayerGarrison: Set this to true if only your garrisons should be affected by the mod. Set this to false if you want your game to be harder ;) Try it. -->");
            textWriter.WriteLine("<!-- >> ExtraDailyFoodBonus: Set this to give bonus food to your settlements and castles. -->");
            textWriter.WriteLine("<!-- >> EnableWorldRecruitment: Set this to true to enable auto garrison recruitment. -->");
            textWriter.WriteLine("<!-- >> EnableExtraEXPGain: Set this to true to enable extra exp gain for each garrison unit per day. -->");
            textWriter.WriteLine("<!-- >> EnablePrisonerRecruitment: Set this to true to enable conformity gain per day for prisoners in garrison and automatically recruit them if their conformity is reached. -->");
            textWriter.WriteLine("<!-- >> DailyPrisonerConformityAmount: Every prisoner has a conformity which has to be reached to be recruited. Normal Gain is 1 per day.  -->");

            // Close flushes the buffered text to disk. Without it, the comment lines could be
            // lost.
            textWriter.Close();
        }
    }
}
