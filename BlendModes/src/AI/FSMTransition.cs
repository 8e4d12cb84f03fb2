/*
 * Names the transitions an AI finite state machine can take, with None as the first value.
 */
namespace AI
{
    public enum FSMTransition
    {
        None,
        GoToCheckBoard,
        GoBack,
        GoToSelectionMenuDrawings,
        GoToPaint,
        GoOutMiniGame,
        ColorOnMeTrigger,
        TicTacToeTrigger,
        PlayAloneTrigger,
        GoToIdleMainMenu,
        GoToGenericIntro,
        GoToGameOver,
        GoToRuffRuff,
        GoToWelcome
    }
}
