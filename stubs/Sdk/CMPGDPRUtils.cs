// Stand-in for the publisher's GDPR consent utility: whether this country enforces GDPR comes from
// the setting "gdpr_country"; the consent given is stored in PlayerPrefs.
using UnityEngine;

public class CMPGDPRUtils
{
    static CMPGDPRUtils instance;
    public static CMPGDPRUtils Instance { get { return instance ?? (instance = new CMPGDPRUtils()); } }

    public bool checkIsGDPREnforcedCountry() { return StandInSettings.GetBool("gdpr_country"); }

    public void setGDPRAgreedAdStayInformed(bool agreed) { PlayerPrefs.SetInt("CMPGDPRAgreedAdStayInformed", agreed ? 1 : 0); }
}
