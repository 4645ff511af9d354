/*
 * Holds the Wife shown by one spawned avatar and sets its Animator's integer "Pose" parameter.
 * PoseSelect and PoseIgnored mark the avatar done, after which ChangePose and PoseDecline stop
 * changing the pose; ResetPose always sets it to 0.
 */
using UnityEngine;

public class WifeInfo : MonoBehaviour
{
    private Wife Wife;
    private bool isDone = false;

    public bool IsDone => isDone;

    public void Setup(Wife wife)
    {
        this.Wife = wife;
    }

    public Wife GetWife()
    {
        return Wife;
    }

    public void ChangePose()
    {
        // Writes only when the value differs and the avatar is not done.
        if (GetComponent<Animator>().GetInteger("Pose") != Wife.PoseIndex && !isDone)
            GetComponent<Animator>().SetInteger("Pose", Wife.PoseIndex);
    }

    public void PoseSelect()
    {
        GetComponent<Animator>().SetInteger("Pose", 100);
        isDone = true;
    }

    public void PoseDecline()
    {
        if (GetComponent<Animator>().GetInteger("Pose") != 98 && !isDone)
            GetComponent<Animator>().SetInteger("Pose", 98);
    }

    public void PoseIgnored()
    {
        GetComponent<Animator>().SetInteger("Pose", 99);
        isDone = true;
    }

    public void ResetPose()
    {
        GetComponent<Animator>().SetInteger("Pose", 0);
    }
}
