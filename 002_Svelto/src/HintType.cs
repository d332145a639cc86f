/// <summary>
/// Hint kinds tied to player actions, building events and failed placement attempts. Values run
/// implicitly from Always at 0 to AttemptEditDamagedMachine at 36.
/// </summary>
public enum HintType
{
        Always,
        CharacterMove,
        CharacterJump,
        CharacterCrouch,
        MoveMouseToLook,
        EnterSimulation,
        ReturnToWorkshop,
        MachineMove,
        DriverSeatIsPlaced,
        DriverSeatIsDeleted,
        OpenCubeSelector,
        PlaceAnyCube,
        DeleteAnyCube,
        RotateCube,
        SelectRotateableCube,
        SelectNonRotateableCube,
        /// <summary>
        /// The AttemptPlaceCube_ members sit at 16, 26 and 34, so they are not adjacent and cannot
        /// be tested as one numeric range.
        /// </summary>
        AttemptPlaceCube_NoneLeft,
        ShootWeapon,
        CauseDamage,
        MotherShipAfterEarnRPInSim,
        PlayerIsShot,
        OpenDepot,
        OpenTechTree,
        OwnLevelPoint,
        SelfShown,
        RepairRobot,
        AttemptPlaceCube_DuplicateDrivingSeat,
        OpenGarage,
        OpenGalaxyShop,
        PurchaseCube,
        ActivateWithNoPilotSeat,
        OpenTopBar,
        CloseTopBar,
        SelectACube,
        AttemptPlaceCube_MultipleGunTypes,
        DisconnectedFunctionalCubes,
        AttemptEditDamagedMachine
}
