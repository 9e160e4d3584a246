/*
 * Keeps a fixed list of names whose positions serve as ids, and picks a random secret id that
 * differs from the previous pick. GetAnswer then builds four options around that secret.
 * GetRandomSecret is called first, and its num goes to GetAnswer, which fills A to D with distinct
 * wrong ids and then overwrites one random slot with the secret. The resource name for a question
 * or result image is the list entry with a 0 or 1 suffix. The used list is shared between
 * GetAnswer and GetRandom and is recreated on each GetAnswer call.
 */
using UnityEngine;
using System;
using System.Collections;

public class Data
{
    /// <summary>
    /// Name list; an entry's index is the id carried in dto.num and passed to the image name
    /// methods.
    /// </summary>
    private ArrayList list;
    /// <summary>
    /// Index of the last secret returned; starting at -1 lets the first call accept any index.
    /// </summary>
    private int before = -1;

    public Data()
    {
        // Seeds Unity's random generator from the clock so sequences differ between runs; the cast
        // keeps only the low 32 bits of the tick count.
        UnityEngine.Random.seed =(int) DateTime.Now.Ticks;
        list = new ArrayList();
        list.Add("Abra");
        list.Add("Aerodactyl");
        list.Add("Alakazam");
        list.Add("Arbok");
        list.Add("Arcanine");
        list.Add("Beedrill");
        list.Add("Bellsprout");
        list.Add("Blastoise");
        list.Add("Bulbasaur");
        list.Add("Butterfree");
        list.Add("Caterpie");
        list.Add("Chansey");
        list.Add("Charizard");
        list.Add("Charmander");
        list.Add("Charmeleon");
        list.Add("Clefable");
        list.Add("Clefairy");
        list.Add("Cloyster");
        list.Add("Cubone");
        list.Add("Dewgong");
        list.Add("Diglett");
        list.Add("Ditto");
        list.Add("Doduo");
        list.Add("Dragonite");
        list.Add("Dratini");
        list.Add("Drowzee");
        list.Add("Dugtrio");
        list.Add("Eevee");
        list.Add("Ekans");
        list.Add("Electabuzz");
        list.Add("Electrode");
        list.Add("Exeggcute");
        list.Add("Exeggutor");
        list.Add("Farfetch'd");
        list.Add("Fearow");
        list.Add("Flareon");
        list.Add("Gastly");
        list.Add("Gengar");
        list.Add("Geodude");
        list.Add("Gloom");
        list.Add("Golbat");
        list.Add("Goldeen");
        list.Add("Golduck");
        list.Add("Golem");
        list.Add("Graveler");
        list.Add("Grimer");
        list.Add("Growlithe");
        list.Add("Gyarados");
        list.Add("Haunter");
        list.Add("Hitmonchan");
        list.Add("Hitmonlee");
        list.Add("Horsea");
        list.Add("Hypno");
        list.Add("Ivysaur");
        list.Add("Kabuto");
        list.Add("Kabutops");
        list.Add("Kadabra");
        list.Add("Kakuna");
        list.Add("Kangaskhan");
        list.Add("Kingler");
        list.Add("Koffing");
        list.Add("Krabby");
        list.Add("Lapras");
        list.Add("Lickitung");
        list.Add("Machoke");
        list.Add("Machop");
        list.Add("Magikarp");
        list.Add("Magmar");
        list.Add("Magnemite");
        list.Add("Magneton");
        list.Add("Mankey");
        list.Add("Marowak");
        list.Add("Meowth");
        list.Add("Metapod");
        list.Add("Mew");
        list.Add("Mewtwo");
        list.Add("Nidoqueen");
        list.Add("Nidoran");
        list.Add("Nidorina");
        list.Add("Nidorino");
        list.Add("Ninetales");
        list.Add("Oddish");
        list.Add("Omanyte");
        list.Add("Onix");
        list.Add("Paras");
        list.Add("Parasect");
        list.Add("Persian");
        list.Add("Pidgeot");
        list.Add("Pidgeotto");
        list.Add("Pikachu");
        list.Add("Pinsir");
        list.Add("Poliwag");
        list.Add("Poliwrath");
        list.Add("Porygon");
        list.Add("Primeape");
        list.Add("Psyduck");
        list.Add("Raichu");
        list.Add("Rapidash");
        list.Add("Rattata");
        list.Add("Rhyhorn");
        list.Add("Scyther");
        list.Add("Seadra");
        list.Add("Seaking");
        list.Add("Seel");
        list.Add("Shellder");
        list.Add("Slowbro");
        list.Add("Slowpoke");
        list.Add("Snorlax");
        list.Add("Spearow");
        list.Add("Squirtle");
        list.Add("Starmie");
        list.Add("Tangela");
        list.Add("Tauros");
        list.Add("Tentacool");
        list.Add("Tentacruel");
        list.Add("Vaporeon");
        list.Add("Venomoth");
        list.Add("Venonat");
        list.Add("Venusaur");
        list.Add("Vileplume");
        list.Add("Vulpix");
        list.Add("Wartortle");
        list.Add("Weedle");
        list.Add("Weepinbell");
        list.Add("Wigglytuff");
        list.Add("Zapdos");
        list.Add("Zubat");
        Debug.Log(list.Count);
    }

    public dto GetRandomSecret()
    {
        int num;
        // Redraws until the index differs from the previous secret, so the same name never comes
        // twice in a row.
        do
        {
            Debug.Log("Seed" + UnityEngine.Random.seed);
            num = UnityEngine.Random.Range(0, list.Count);
        } while (num == before);
        before = num;
        // Concatenating with an empty string turns the ArrayList object into a string.
        return new dto(num, list[num] + "");
    }

    /// <summary>
    /// Sprite name for the question image; for example, index 0 gives "Abra0".
    /// </summary>
    public string GetQuestionImage(int n)
    {
        return list[n] + "0";
    }

    public string GetResult(int n)
    {
        return list[n] + "1";
    }

    /// <summary>
    /// Indices already handed out by GetRandom during the current GetAnswer call; GetAnswer creates
    /// it fresh, so GetRandom relies on that call having run.
    /// </summary>
    ArrayList used;

    /// <summary>
    /// Rejection sampling: draws indices until one is neither in used nor equal to ans, records it
    /// and returns it.
    /// </summary>
    private int GetRandom(int ans)
    {
        while (true)
        {
            int n = UnityEngine.Random.Range(0, list.Count);
            bool ok = true;
            for (int i = 0; i < used.Count; i++)
            {
                if (n == (int)used[i])
                {
                    ok = false;
                    break;
                }
            }

            if (ok == true && n != ans)
            {
                used.Add(n);
                return n;
            }
        }

    }

    public Answer GetAnswer(int i)
    {
        Answer ans = new Answer();
        // A new used list per question keeps the wrong options distinct within this answer only.
        used = new ArrayList();
        int n;
        // All four slots first get distinct wrong names, none equal to i.
        n = GetRandom(i);
        ans.A = new dto(n, (string)list[n]);
        n = GetRandom(i);
        ans.B = new dto(n, (string)list[n]);
        n = GetRandom(i);
        ans.C = new dto(n, (string)list[n]);
        n = GetRandom(i);
        ans.D = new dto(n, (string)list[n]);
        // Range with int bounds excludes the maximum, so an is 0 to 3. The matching slot is
        // replaced by the secret, and that slot's index is stored as answer. For example, an = 2
        // puts the secret in C and sets answer to 2, and the wrong name drawn for C is dropped.
        int an = UnityEngine.Random.Range(0, 4);
        switch (an)
        {
            case 0:
                ans.A = new dto(i, (string)list[i]);
                ans.answer = 0;
                break;
            case 1:
                ans.B = new dto(i, (string)list[i]);
                ans.answer = 1;
                break;
            case 2:
                ans.C = new dto(i, (string)list[i]);
                ans.answer = 2;
                break;
            case 3:
                ans.D = new dto(i, (string)list[i]);
                ans.answer = 3;
                break;
        }
        return ans;
    }

}
