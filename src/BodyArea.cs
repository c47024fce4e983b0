/*
 * Which part of the character the camera centres on while editing.
 */
namespace ELLEDEX.CharacterCreation
{
    public enum BodyArea
    {
        Body,
        Head
    }
}
