/*
 * Holds four options A to D and the index, 0 to 3, of the correct one.
 */
using UnityEngine;

public class Answer
{
    public dto A,B,C,D;
    public int answer;

    public Answer()
    {

    }

    public Answer(dto A,dto B,dto C,dto D,int answer)
    {
        this.A = A;
        this.B = B;
        this.C = C;
        this.D = D;
        this.answer = answer;
    }
}
