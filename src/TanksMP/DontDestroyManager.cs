/*
 * Keeps the first instance's object alive across scene loads, and destroys the object of any later
 * copy when it wakes.
 */
using UnityEngine;

namespace TanksMP
{
    public class DontDestroyManager : MonoBehaviour
    {
        private static DontDestroyManager instance;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }
    }
}
