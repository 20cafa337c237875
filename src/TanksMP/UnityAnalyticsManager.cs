/*
 * Empty MonoBehaviour component in the TanksMP namespace, declaring no members.
 */
using UnityEngine;

namespace TanksMP
{
    public class UnityAnalyticsManager : MonoBehaviour 
    {
    }
}
