namespace RFCoordinator;
