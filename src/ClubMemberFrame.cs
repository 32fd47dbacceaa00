using UnityEngine;

/// <summary>
/// The colored backgrounds are chosen by how many male members there are, from zero to three.
/// </summary>
public class ClubMemberFrame : MonoBehaviour
{
    public GameObject photo; // 멤버 사진
    public GameObject redBg; // 남자멤버 수 0 일때 이미지
    public GameObject greenBg; // 남자멤버 수 1 일때 이미지
    public GameObject bluBg; // 남자멤버 수 2 일때 이미지
    public GameObject yellowBg; // 남자멤버 수 3 일때 이미지
}
