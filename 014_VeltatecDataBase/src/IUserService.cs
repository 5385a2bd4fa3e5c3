/*
 * Declares user storage: paged listing, creation that returns a User, lookup by id or by name, and
 * update and delete calls that return bool.
 */
using System;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase;

public interface IUserService
{
	Page<User> SelectUsers(long page = 1, long itemsPerPage = 25);

	User CreateUser(User user);

	bool DeleteUserById(Guid userId);

	bool UpdateUser(User user);

	User SelectUserById(Guid userId);

	User SelectUserByName(string userName);
}
