/*
 * Names the states of an AI finite state machine, from a character welcome and menus through
 * drawing, turns and game over.
 */
namespace AI
{
    public enum FSMStateID
    {
        None,
        CharacterWelcome,
        CheckBoard,
        Exit,
        SelectionMenuDrawings,
        Drawing,
        CharacterGoodbye,
        FirstTimeEnter,
        IdleMainMenu,
        HelloColorMeInSelected,
        HelloTicTacToeSelected,
        HelloPlayALoneSelected,
        IntroGeneric,
        RuffRuffTurn,
        GameOver
    }
}
