/*
 * Declares an empty class named Flag with no members.
 */
namespace TriggerCh1_Dll_Space
{
    class Flag
    {
    }

    
}
